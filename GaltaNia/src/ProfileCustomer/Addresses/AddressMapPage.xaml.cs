/*
 * A wizard step that lets the user place an address on a map using the device's position, or tick
 * a box to save it without coordinates, then saves the bound ProfileAddressModel and moves the
 * wizard on. The geolocation handlers store each fetched position in _Position and centre the map
 * on it. The checkbox handler reads _Position when it is unticked. Next saves at most until one
 * save succeeds, tracked by IsSaved, then advances the wizard and raises Finished.
 */
using GaltaNia.Identity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Resources;
using GaltaNia.Common;
using Plugin.Geolocator;
using Xamarin.Forms.GoogleMaps;

namespace GaltaNia.ProfileCustomer.Addresses
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressMapPage : StepPageBase
    {
        /// <summary>
        /// Last fetched device position. It keeps its default value until a geolocation call
        /// succeeds, and that value is what reaches the model if the box is unticked before then.
        /// </summary>
        Position _Position;
        /// <summary>
        /// Set only after Save reports success, so later Next clicks advance without saving again.
        /// </summary>
        bool IsSaved = false;
        /// <summary>
        /// Raised only after Wizard.NextAsync completes, with this page as sender and null
        /// arguments.
        /// </summary>
        public EventHandler Finished { get; set; }

        protected override ProgressBar ProgressBar => WizardProgressBar;
        public AddressMapPage()
        {
            InitializeComponent();

            NextButton.Clicked += NextButtonClicked;
            LocationCheckBox.Changed += LocationCheckBox_Changed;
            if(Device.RuntimePlatform == "Android")
            {
                WizardProgressBar.Margin = new Thickness(0, -6, 0, 0);
            }
            else
                WizardProgressBar.Margin = 0;
        }

        /// <summary>
        /// Ticking disables and dims the map, help label and refresh button; each fade is awaited
        /// before the next begins. Unticking restores them and copies _Position into the model,
        /// which brings back the coordinates that a Next with the box ticked had cleared.
        /// </summary>
        private async void LocationCheckBox_Changed(object sender, EventArgs e)
        {
            ProfileAddressModel model = BindingContext as ProfileAddressModel;
            if (LocationCheckBox.Checked == true)
            {
                Map.IsEnabled = false;
                HelpLabel.IsEnabled = false;
                RefreshButton.IsEnabled = false;

                await this.Map.FadeTo(.5);
                await this.HelpLabel.FadeTo(.5);
                await this.RefreshButton.FadeTo(.5);
            }
            else
            {
                Map.IsEnabled = true;
                HelpLabel.IsEnabled = true;
                RefreshButton.IsEnabled = true;

                await this.Map.FadeTo(1);
                await this.HelpLabel.FadeTo(1);
                await this.RefreshButton.FadeTo(1);

                model.Latitude = _Position.Latitude;
                model.Longitude = _Position.Longitude;
            }
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            try {
                // Starts true when a save already succeeded, so a repeat click skips Save and only
                // advances.
                bool IsValid = IsSaved;
                ProfileAddressModel model = BindingContext as ProfileAddressModel;
                // IsSaved stops a second Save when Next is pressed again, for example after
                // returning to this step.
                if (IsSaved == false)
                {
                    // Ticking "save without location" saves the address without its coordinates.
                    if (LocationCheckBox.Checked)
                    {
                        model.Latitude = null;
                        model.Longitude = null;
                    }
                    // If the save fails, IsValid stays false and the page stays put with no
                    // message. Exceptions from Save or NextAsync show the generic alert in the
                    // catch block.
                    var results = await model.Save();
                    if (results.IsSuccess)
                    {
                        IsValid = true;
                        IsSaved = true;
                    }

                }
                if (IsValid)
                {

                    await Wizard.NextAsync(this);
                    Finished?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(Global.Error, "Unexpected error saving address", Global.OK);
            }

        }

        /// <summary>
        /// The first fetch only centres the map at zoom 6 and leaves the model untouched. A missing
        /// fix, a failure or the 10-second timeout is swallowed silently.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var locator = CrossGeolocator.Current; 
            if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled)
            {
                try
                {
                    // The Geolocator plugin reads this as an accuracy in metres.
                    locator.DesiredAccuracy = 100;

                    var position = await locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(10));
                    _Position = new Position(position.Latitude, position.Longitude);
                    Device.BeginInvokeOnMainThread(
                        () => Map.MoveToRegion(MapSpan.FromCenterAndRadius(_Position,
                            Distance.FromMiles(1)).WithZoom(6),
                            true));

                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Unlike OnAppearing, this fetch writes the coordinates into the model and zooms closer,
        /// to 10. When geolocation is unavailable or disabled, nothing happens and no alert is
        /// shown.
        /// </summary>
        private async void LocationButton_Clicked(object sender, EventArgs e)
        {
            var locator = CrossGeolocator.Current;
            if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled)
            {
                try
                {
                    locator.DesiredAccuracy = 100;

                    var position = await locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(10));
                    _Position = new Position(position.Latitude, position.Longitude);
                    Map.MoveToRegion(MapSpan.FromCenterAndRadius(_Position, Distance.FromMiles(1)).WithZoom(10));

                    ProfileAddressModel model = BindingContext as ProfileAddressModel;
                    model.Latitude = position.Latitude;
                    model.Longitude = position.Longitude;


                }
                catch
                {

                    Device.BeginInvokeOnMainThread(() => DisplayAlert("Info", "Unable to get your location, please enable the location of your device", "OK"));
                }
            }
        }

        public async override void CancelClicked()
        {

            // The message goes out before the wizard is cancelled, so subscribers are told while
            // this page is still part of the wizard.
            MessagingCenter.Send<AddressMapPage>(this, "AddressMapPage");

            await Wizard.Cancel(this);
        }

    }
}
