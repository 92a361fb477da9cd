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
        /// Stays at the default coordinates until a GPS fix succeeds, so saving before any fix
        /// sends those defaults.
        /// </summary>
        private Position _Position = new Position();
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
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Default, 0));
        }

        private async void SaveButtonClicked(object sender, EventArgs e)
        {
            // Accuracy is only set from a successful fix, so zero means no fix was obtained; the
            // user may still choose to send.
            if (Accuracy <= 0)
            {
                // Cancel is passed as the accept text and OK as the cancel text, so the result is
                // true when the user taps Cancel.
                bool retAnswer = await DisplayAlert(App.ApplicationUser.FirstName, Global.GPSNotGood, Global.Cancel, Global.OK);
                if (!retAnswer)
                {
                    return;
                }

            }
            Dictionary<string, dynamic> Items = new Dictionary<string, dynamic>();
            if (OrderId != null)
            {
                // An order id is sent under the same "LeadId" key as a lead id; when both are set,
                // the order id wins.
                Items.Add("LeadId", OrderId);
            }
            else if (LeadId != null)
            {
                Items.Add("LeadId", LeadId);
            }
            Items.Add("Longitude", _Position.Longitude);
            Items.Add("Latitude", _Position.Latitude);
            Items.Add("Id", App.ApplicationUser.Id);
            Page ReturnPage = await CustomVoidRequestManager.ExecuteCustomVoidRequest("UpdateUserLongLat", Items);
            // Only a PopPopMessagePage result closes the page and notifies subscribers keyed by
            // its MessageTitle; any other result leaves the page open.
            if (ReturnPage is PopPopMessagePage)
            {
                MessagingCenter.Send(this, ((PopPopMessagePage)ReturnPage).MessageTitle, true);
                await Navigation.PopModalAsync();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            IGeolocator locator = CrossGeolocator.Current;
            if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled)
            {

                try
                {
                    locator.DesiredAccuracy = 100;
                    // Waits up to 10 seconds for a fix with DesiredAccuracy 100; any failure is
                    // swallowed and the previous position stays.
                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);
                    this.Accuracy = position.Accuracy;

                    _Position = new Position(position.Latitude, position.Longitude);
                    // The map move is queued on the UI thread because the continuation after the
                    // await may run elsewhere.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map.MoveToRegion(MapSpan.FromCenterAndRadius(_Position, Distance.FromMiles(1)).WithZoom(6));
                    });
                }
                catch { }
            }
        }

        private async void LocationButton_Clicked(object sender, EventArgs e)
        {
            IGeolocator locator = CrossGeolocator.Current;
            if (locator.IsGeolocationAvailable && locator.IsGeolocationEnabled)
            {
                try
                {
                    locator.DesiredAccuracy = 100;
                    // Duplicates the OnAppearing fetch so a refresh overwrites both the position
                    // and the accuracy.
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

        public async void CancelClicked()
        {
            await Navigation.PopModalAsync();
        }
    }
}
