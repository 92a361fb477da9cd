/*
 * Shows a page that reads the device's GPS position, centres the map on it and sends that position
 * with its accuracy for an order or a lead. The position is read when the page appears and again
 * on each press of the location button. Both reads update the shared _Position and Accuracy
 * fields, which the save handler later sends. The page is shown modally and closes itself on
 * cancel or on a successful save.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Resources;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarkLocation : ContentPage
    {
        /// <summary>
        /// Starts as a default position; if no read succeeds, this default is what gets sent.
        /// </summary>
        private Position _Position = new Position();
        /// <summary>
        /// Zero means no fix has been read yet; the save handler warns when it is zero or less.
        /// </summary>
        private double Accuracy = 0;
        private Guid? OrderId;
        private Guid? LeadId;

        public MarkLocation(Guid? orderId, Guid? leadId)
        {
            Title = Global.Details;
            OrderId = orderId;
            LeadId = leadId;
            InitializeComponent();
            SaveButton.Clicked += SaveButtonClicked;
            // The toolbar cancel item closes the modal without saving.
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Default, 0));
        }

        private async void SaveButtonClicked(object sender, EventArgs e)
        {
            if (Accuracy <= 0)
            {
                // OK goes on sending the weak fix; Cancel keeps the page open.
                bool retAnswer = await DisplayAlert(Identity.LoggedInUser.FirstName, Global.GPSNotGood, Global.OK, Global.Cancel);
                if (!retAnswer)
                {
                    return;
                }

            }
            // The order is sent when there is one, else the lead.
            var model = new MarkLocationModel { Longitude = _Position.Longitude, Latitude = _Position.Latitude, Accuracy = Accuracy };
            // When both ids are null, the model is sent with neither set.
            if (OrderId != null)
            {
                model.OrderId = OrderId;
            }
            else if (LeadId != null)
            {
                model.LeadId = LeadId;
            }
            // Only a saved location closes the page and notifies subscribers of "MarkLocation";
            // a refusal shows an error and leaves the page open.
            if (await Registry.Get<IMobileService>().MarkLocation(model))
            {
                MessagingCenter.Send(this, "MarkLocation", true);
                await Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert(Global.Error, Global.ErrorTryAgain, Global.Ok);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            IGeolocator locator = CrossGeolocator.Current;
            if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled)
            {

                // Any failure here, such as a timeout or denied permission, is swallowed, and the
                // previous position and accuracy stay in place.
                try
                {
                    // Asks the plugin for a fix within 100 metres.
                    locator.DesiredAccuracy = 100;
                    // Waits at most ten seconds, with no cancellation token, and asks for heading
                    // as well.
                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);
                    this.Accuracy = position.Accuracy;

                    _Position = new Position(position.Latitude, position.Longitude);
                    // The map is moved on the main thread because the await may resume off the UI
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map.MoveToRegion(MapSpan.FromCenterAndRadius(_Position, Distance.FromMiles(1)).WithZoom(6));
                    });
                }
                catch { }
            }
        }

        /// <summary>
        /// Repeats the read from OnAppearing so the user can refresh a weak or missing fix.
        /// </summary>
        private async void LocationButton_Clicked(object sender, EventArgs e)
        {
            IGeolocator locator = CrossGeolocator.Current;
            if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled)
            {
                try
                {
                    locator.DesiredAccuracy = 100;
                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);
                    this.Accuracy = position.Accuracy;

                    _Position = new Position(position.Latitude, position.Longitude);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map.MoveToRegion(MapSpan.FromCenterAndRadius(_Position, Distance.FromMiles(1)).WithZoom(6));
                    });
                }
                catch { }
            }
        }

        /// <summary>
        /// Closes the page without sending the "MarkLocation" message.
        /// </summary>
        public async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
