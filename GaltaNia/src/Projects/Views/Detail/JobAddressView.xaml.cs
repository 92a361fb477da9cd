/*
 * Shows a job's address from a JobAddressModel bound as the view's context. The constructor
 * attaches a map-opening tap to the location image only when both coordinates are non-zero, and
 * shows the edit control only when the model has no estimate. Tapping edit builds dropdown items
 * from the stored addresses and pushes an address picker page for the same model.
 */
using GaltaNia.Helpers;
using GaltaNia.Identity;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Resources;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobAddressView : ContentView
    {
        /// <summary>
        /// Set on the first edit tap and cleared when the push task finishes, so repeated taps
        /// cannot push duplicate pages.
        /// </summary>
        bool _IsTapped;
        public JobAddressModel _Model { get; set; }

        public JobAddressView(JobAddressModel model)
        {
            InitializeComponent();
            _Model = model;
            BindingContext = _Model;

            // A null coordinate becomes 0 through GetValueOrDefault, so a missing or zero latitude
            // or longitude leaves the image without a tap handler.
            if (model.Latitude.GetValueOrDefault() != 0 && model.Longitude.GetValueOrDefault() != 0)
            {
                var tapGestureGoogle = new TapGestureRecognizer();
                tapGestureGoogle.Tapped += this.OnMapTap;
                this.LocationImage.GestureRecognizers.Add(tapGestureGoogle);
            }

            if (model.HasEstimate)
            {
                EditAddress.IsVisible = false;
            }
            else
            {
                EditAddress.IsVisible = true;
            }
        }

        void OnMapTap(object sender, EventArgs e)
        {
            // Checks again because _Model is publicly settable and may have changed since
            // construction.
            if (_Model.Latitude.GetValueOrDefault() != 0 && _Model.Longitude.GetValueOrDefault() != 0)
                CommonHelper.LaunchMapApp(_Model.Latitude.Value, _Model.Longitude.Value, _Model.Address);
        }
        void OnEditTapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;

                // Each address becomes one item whose description joins line one, landmark and
                // city with commas, and whose value is the Id as text.
                var addressSource = Registry.Get<IMobileService>().GetAddresses().Select(x => new DropDownItem()
                {
                    Description = x.AddressLine1 + "," + x.Landmark + "," + x.City,
                    Name = x.Area,
                    Value = x.Id.ToString()
                }).ToArray();

                var control = new Pages.AddressesPage(_Model)
                {
                    Question = Global.PleaseSelectTheAddressWhereYouWantTheService,
                    PropertyName = "SelectedAddress",
                    DataSource = addressSource,
                    Title = Global.EditAddress
                };
                Navigation.PushAsync(control).ContinueWith(x =>
                {
                    // IsCompleted is also true for faulted or cancelled tasks, so the guard resets
                    // whatever the outcome.
                    if (x.IsCompleted)
                        _IsTapped = false;
                });
            }
        }
    }
}
