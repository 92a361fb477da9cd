/*
 * Shows the device's current location on a map during signup and, when Next is tapped with the
 * work-location box checked, copies that fix into the shared signup model. Both page appearance
 * and a refresh tap ask the geolocator for a position, store it in _Position and recenter the map.
 * The Next handler reads whichever fix was fetched last, then advances the wizard.
 */
using GaltaNia.Common;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;

namespace GaltaNia.AccountSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step6 : StepPageBase
    {
        /// <summary>
        /// Most recent geolocator fix, shared by the appearance, refresh and Next handlers; it
        /// stays null until a fix arrives.
        /// </summary>
        private Plugin.Geolocator.Abstractions.Position _Position = null;

        /// <summary>
        /// Guards against repeated Next taps: it is set on the first tap and cleared only when the
        /// correction alert is shown.
        /// </summary>
        public bool _IsTapped = false;

        public Step6()
        {
            this.InitializeComponent();

            if(Device.RuntimePlatform == Device.iOS)
            {
                this.Title = Global.SignUp;
            }

            this.RefreshButton.Tapped += RefreshButton_Clicked;

            LocationMap.UiSettings.ZoomControlsEnabled = false;
            
        }

        private async void RefreshButton_Clicked(object sender, EventArgs e)
        {
            _Position = await CrossGeolocator.Current.GetPositionAsync();
            // With location off there is no fix and the map stays where it is.
            if (_Position == null)
                return;

            var googlePosition = new Xamarin.Forms.GoogleMaps.Position(_Position.Latitude, _Position.Longitude);

            LocationMap.MoveToRegion(MapSpan.FromCenterAndRadius(googlePosition, new Distance(1.0)).WithZoom(6.0));
             
        }

        /// <summary>
        /// Hands the base wizard page this page's progress bar.
        /// </summary>
        protected override ProgressBar ProgressBar => WizardProgressBar;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            _Position = await CrossGeolocator.Current.GetPositionAsync();
            if (_Position == null)
                return;

            var googlePosition = new Xamarin.Forms.GoogleMaps.Position(_Position.Latitude, _Position.Longitude);

            // Moves the map on the main thread with animation, centered on the fix with a one-mile
            // radius, then zoomed to level 6.
            Device.BeginInvokeOnMainThread(() => LocationMap.MoveToRegion(MapSpan.FromCenterAndRadius(googlePosition, Distance.FromMiles(1.0)).WithZoom(6.0), true));
                      

        }
        

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                if (Wizard != null)
                {
                    
                    // This is null if the binding context is not a SignUpModel; then no
                    // coordinates are stored, but the wizard still advances.
                    var model = (BindingContext as SignUpModel);
                    

                    var items = new List<string>();

                    if (items.Count > 0)
                    {
                        await DisplayAlert(Global.PleaseCorrectFollowing, string.Join(System.Environment.NewLine, items), Global.Ok);

                        _IsTapped = false;
                    }
                    else
                    {
                        
                        // Coordinates are saved only when the user marks this as the work location
                        // and a fix exists; otherwise the model's location fields stay unchanged.
                        if (model != null && IsWorkLocationCheckBox.Checked && _Position != null)
                        {
                            model.Latitude = _Position.Latitude;
                            model.Longitude = _Position.Longitude;
                            model.Accuracy = _Position.Accuracy;
                            model.Altitude = _Position.Altitude;
                        }

                        // Advances the wizard, passing this page as the current step.
                        await Wizard.NextAsync(this);
                    }
                }
            }
        }
    }
}
