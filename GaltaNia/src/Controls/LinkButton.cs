/*
 * Makes a label behave as a link: the constructor attaches a tap recognizer, colors and centers
 * the text, and each tap is forwarded to Clicked subscribers.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    public class LinkButton : Label
    {
        #region "Public Properties"

        public event OnLinkButtonClick Clicked;

        #endregion

        #region Constructors
        public LinkButton()
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += Gesture_Tapped;
            this.GestureRecognizers.Add(tap);
            TextColor = Color.FromHex("#1a0dab");
            HorizontalOptions = LayoutOptions.FillAndExpand;
            HorizontalTextAlignment = TextAlignment.Center;
        }

        #endregion

        private void Gesture_Tapped(object sender, System.EventArgs e)
        {
            // With no subscribers Clicked is null and the tap is dropped.
            Clicked?.Invoke(sender, e);
        }

        public delegate void OnLinkButtonClick(object sender, EventArgs e);
    }
}
