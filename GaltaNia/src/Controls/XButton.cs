using System;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    /// <summary>
    /// Overrides button's clicked event behavior to avoid double-tap
    /// </summary>
    public class XButton : Button
    {
        public event OnXButtonTapped OnTapped;
        public delegate void OnXButtonTapped(object sender, EventArgs e);

        public XButton()
        {
            Clicked += XButton_Clicked;
        }

        private void XButton_Clicked(object sender, EventArgs e)
        {
            // The button is disabled while OnTapped runs, so repeated taps during a synchronous
            // handler are not processed.
            this.IsEnabled = false;
            // While detached, Clicked events from this button do not reach OnTapped.
            Clicked -= XButton_Clicked;
            OnTapped?.Invoke(sender, e);
            Clicked += XButton_Clicked;
            this.IsEnabled = true;
        }
    }
}
