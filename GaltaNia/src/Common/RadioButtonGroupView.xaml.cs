/*
 * Builds a vertical set of radio buttons from an array of DropDownItem, one per item and each
 * followed by a thin divider, inside the RadioButonGroup declared in the XAML. The choice is read
 * back through SelectedItem, and every click broadcasts a ChangeButtonText message with this view
 * as sender.
 */
using GaltaNia.Data;
using Plugin.InputKit.Shared.Controls;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioButtonGroupView : ContentView
    {

        /// <summary>
        /// Reads straight from the group, so it always reflects the latest click.
        /// </summary>
        public object SelectedItem { get { return RadioButonGroup.SelectedItem; } }
        public RadioButtonGroupView(DropDownItem[] DataSource)
        {
            // Must run before the loop, because it creates RadioButonGroup from the XAML.
            InitializeComponent();
            // Loop through the list of possibilities.
            foreach (var value in DataSource)
            {
                StackLayout sl = new StackLayout();
                RadioButton rb = new RadioButton()
                {
                    Text = value.Name,
                    Value = value.Value,
                    Style = (Application.Current.Resources["RadioButtonStyle"] as Style),
                    TextFontSize = 14
                };

                rb.Clicked += RadioButton_Clicked;

                // A divider 1 unit high under each button, coloured from application resources.
                BoxView BoxView = new BoxView { HeightRequest = 1, Color = (Color)Application.Current.Resources["LightBackgroundColor"] };
                sl.Children.Add(rb);
                sl.Children.Add(BoxView);
                RadioButonGroup.Children.Add(sl);

            }
        }

        private void RadioButton_Clicked(object sender, EventArgs e)
        {
            // If radiobutton is clicked, press Send method of MessageCenter class and send this object as parameter to the subscribers.
            MessagingCenter.Send(this, "ChangeButtonText");
        }

    }
}
