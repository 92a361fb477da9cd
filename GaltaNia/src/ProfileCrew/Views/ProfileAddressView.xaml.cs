/*
 * Shows an address line and a small static map image, and opens the device map app when the image
 * is tapped; the constructor keeps the model and business name in fields for the tap handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Globalization;
using GaltaNia.Crews;
using GaltaNia.Helpers;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileAddressView : ContentView
    {
        private readonly AddressModel _Model;
        private readonly string _BusinessName;

        public ProfileAddressView(AddressModel model, string businessName)
        {
            InitializeComponent();
            _Model = model;
            _BusinessName = businessName;
            AddressLabel.Text = model.AddressLine1 + " " + model.Area + ", " + model.City;

            var photoTapGestureRecognizer = new TapGestureRecognizer();
            photoTapGestureRecognizer.Tapped += MapTap_Tapped;
            MapImage.GestureRecognizers.Add(photoTapGestureRecognizer);

            // A null or zero latitude or longitude counts as no location, so the local placeholder
            // image is shown instead.
            if (model.Latitude.GetValueOrDefault() != 0 && model.Longitude.GetValueOrDefault() != 0)
            {
                // Invariant culture keeps the decimal point, so 12.5 stays "12.5" rather than
                // "12,5", which would split the comma-separated center pair.
                var url = String.Format(CultureInfo.InvariantCulture, "https://maps.googleapis.com/maps/api/staticmap?center={0},{1}&markers=color:{2}%7C{0},{1}&zoom=16&size=100x100&key=YOUR_GOOGLE_MAPS_API_KEY", model.Latitude, model.Longitude, "Green");
                MapImage.Source = url;
            }
            else
            {
                MapImage.Source = "map_not_available.png";
            }
        }

        void MapTap_Tapped(object sender, EventArgs e)
        {
            if (_Model.Latitude.GetValueOrDefault() != 0 && _Model.Longitude.GetValueOrDefault() != 0)
            {
               // The check above ensures both values exist; a null business name falls back to the
               // address label text.
               CommonHelper.LaunchMapApp(_Model.Latitude.Value, _Model.Longitude.Value, _BusinessName ?? AddressLabel.Text);
            }
        }
    }
}
