/*
 * Edits a job address through a modal form: a city picker, an area label that opens an area
 * search, a free-text address entry and an address type picker, with Save recording the device
 * location and sending the model to the lead service. Cities and areas are read through the
 * service first; when that returns an empty list, a server sync runs on a background task and the
 * list is read again on the main thread. _SelectedCity links the steps: a city must be picked
 * before the area label opens the search, and Save copies its name into the model.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads.ViewModel;
using Plugin.Connectivity;
using System.Threading.Tasks;
using GaltaNia.Logging;
using Acr.UserDialogs;
using GaltaNia.Leads;
using Plugin.Geolocator;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditJobAddressPage : ContentPage
    {
        /// <summary>
        /// Set after the first city load in OnAppearing so later appearances, such as returning
        /// from the modal area search, don't load the cities again.
        /// </summary>
        bool _Isloaded { get; set; }
        public bool _IsTapped = false;
        /// <summary>
        /// Set only by CityPicker_SelectedIndexChanged; the area search needs its Id and Save
        /// copies its Name.
        /// </summary>
        public City _SelectedCity { get; set; }
        IMobileService service { get; set; }
        public JobAddressModel _Model { get; set; }

        public EditJobAddressPage(JobAddressModel model)
        {
            this._Model = model;

            this.service = Registry.Get<IMobileService>();
            InitializeComponent();
            var AreaTapGesture = new TapGestureRecognizer();
            CityPicker.SelectedItem = model.City;
            // Subscribing after the city is restored means the restore doesn't run the handler, so
            // it doesn't clear the area label set on the next line.
            CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;

            lblAreaSearch.Text = model.Address;
            AddressTypePicker.SelectedItem = model.AddressType;

            AreaTapGesture.Tapped += AreaSearchTapGesture_Tapped;
            lblAreaSearch.GestureRecognizers.Add(AreaTapGesture);
            AddressTypePicker.ItemsSource = new List<string> { "Home", "Office", "Temp", "Offshore", "Branch", "Shop", "Store", "Other" };
            // Restores the model's address type once the items exist, starting at "Home" when none is stored.
            AddressTypePicker.SelectedItem = !string.IsNullOrEmpty(model.AddressType) ? model.AddressType : "Home";
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loads only when nothing has been bound yet; a non-empty list binds at once and an
            // empty one starts the server sync.
            if(!_Isloaded && CityPicker.ItemsSource == null )
            {
                List<City> cities = service.GetAllCites();
                if (cities.Count > 0)
                {
                    BindCities(cities);
                }
                else
                {
                    GetCities();
                }

                // Set before the background sync in GetCities ends, so later appearances skip
                // loading whether or not that sync succeeds.
                _Isloaded = true;
            }

            _IsTapped = false;
        }

        void BindCities(List<City> cities)
        {
            CityPicker.ItemsSource = cities;
            // The items are City objects, so the picker shows each one's Name.
            CityPicker.ItemDisplayBinding = new Binding("Name");
        }

        private void GetCities()
        {
            try
            {
                // When offline nothing happens and no message is shown.
                if (CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Black);
                    });

                    // Written inside the task and read in the continuation, which runs only after
                    // the task ends; if SyncCities throws, it stays false and the failure alert is
                    // shown. The catch below only sees exceptions thrown before the task starts.
                    bool serverCall = false;
                    Task.Run(async () =>
                    {
                        serverCall = await Registry.Get<MobileService>().SyncCities();

                    }).ContinueWith((result) =>
                    {
                        // The continuation runs off the UI thread, so dialogs and binding are
                        // moved onto the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (serverCall)
                            {
                                UserDialogs.Instance.HideLoading();
                                BindCities(service.GetAllCites());
                                _Isloaded = true;
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.ProcessFailedToGetDataFromServer, GaltaNia.Resources.Global.Cancel);
                            }
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("GetCities", ex);
            }
        }


        private void CityPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
     
            // SelectedIndex is -1 when nothing is selected, which leaves the current city and
            // label as they are.
            if (selectedIndex != -1)
            {
                _SelectedCity = (City)picker.ItemsSource[selectedIndex];
                // The area shown belonged to the previous city, so it is cleared when another city
                // is chosen.
                lblAreaSearch.Text = string.Empty;
            }
        }

        private void AreaSearchTapGesture_Tapped(object sender, System.EventArgs e)
        {
            // Checks _SelectedCity, which only a city picked from the list sets; the city restored
            // from the model is a name, not a City, so it has to be picked again.
            if(_SelectedCity == null)
            {
                DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);
                return;
            }

            List<Area> areas = service.GetAreasByCityId(_SelectedCity.Id);
            if (areas.Count > 0)
            {
                NavigateToAreaSearch(areas);
            }
            else
            {
                GetAreas();
            }
        }

        void NavigateToAreaSearch(List<Area> areas)
        {
            AreaSearch areaSearch = new AreaSearch(areas);
            // Each tap creates a new AreaSearch and subscribes to its AreaAdded event.
            areaSearch.AreaAdded += HandleAreasAddedSucceeded;
            Navigation.PushModalAsync(areaSearch);
        }

        void HandleAreasAddedSucceeded(object sender, EventArgs e)
        {
            // Only ItemTappedEventArgs carrying an Area update the label; any other arguments are
            // ignored. The model itself is not changed here.
            var args = e as ItemTappedEventArgs;
            if (args != null)
            {
                var area = args.Item as Area;
                if (area != null)
                {
                    lblAreaSearch.Text = area.Name;
                }
            }
        }

        private void GetAreas()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Black);
                    });

                    bool serverCall = false;
                    Task.Run(async () =>
                    {
                        // Syncs the areas of the selected city; the list is then read again from
                        // the service on the main thread.
                        serverCall = await Registry.Get<MobileService>().SyncAreas(_SelectedCity.Id);

                    }).ContinueWith((result) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (serverCall)
                            {
                                UserDialogs.Instance.HideLoading();
                                List<Area> areas = service.GetAreasByCityId(_SelectedCity.Id);
                                if (areas.Count > 0)
                                {
                                    NavigateToAreaSearch(areas);
                                }
                                else
                                {
                                    // The sync succeeded but still gave no areas for this city, so
                                    // an info message is shown instead of the search.
                                    DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.NoAreasFound, GaltaNia.Resources.Global.Cancel);
                                }

                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.ProcessFailedToGetDataFromServer, GaltaNia.Resources.Global.Cancel);
                            }
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("GetCities", ex);
            }
        }


        /// <summary>
        /// Location is captured first; if geolocation is off or unavailable the page closes and
        /// nothing is saved.
        /// </summary>
        async void OnSave_Clicked(object sender, EventArgs e)
        {
            var locator = CrossGeolocator.Current;
            if (!locator.IsGeolocationEnabled || !locator.IsGeolocationAvailable)
            {
                await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.LocationupdatefailedPleaseremoveKamkajfrominBackgroundlocationpermissionandretry, GaltaNia.Resources.Global.Cancel);
                await Navigation.PopModalAsync();
                return;
            }


            // With no active listener, the last known location is used; with one, its current
            // Position is read instead.
            if (locator.IsListening == false)
            {
                var location = await locator.GetLastKnownLocationAsync();
                if (location == null)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.LocationupdatefailedPleaseremoveKamkajfrominBackgroundlocationpermissionandretry, GaltaNia.Resources.Global.Cancel);
                    // Unlike the disabled case above, a missing location leaves the page open so
                    // the user can try again.
                    return;
                }
                _Model.Latitude = location.Latitude;
                _Model.Longitude = location.Longitude;
            }
            else
            {
                _Model.Latitude = locator.Position.Latitude;
                _Model.Longitude = locator.Position.Longitude;
            }

            // Local device time at the moment of saving.
            _Model.ArrivalTime = DateTime.Now;

            // A null entry keeps the model's Address; an empty string would overwrite it. The
            // constructor puts model.Address into lblAreaSearch, not into this entry.
            if (AddressEntry.Text != null)
            {
                _Model.Address = AddressEntry.Text;
            }

            if (_SelectedCity != null)
            {
                // The model's City stays unchanged unless a city was picked from the list.
                _Model.City = _SelectedCity.Name;
            }

            // The save is reached only when an address type is selected; since the constructor
            // selects "Home", this normally holds.
            if (AddressTypePicker.SelectedItem != null)
            {
                _Model.AddressType = AddressTypePicker.SelectedItem.ToString();
                // The model passed to the constructor has already been changed by this point, even
                // if the call returns false; the page closes only on true, and false shows an
                // error and keeps the page open.
                if (await Registry.Get<ILeadService>().EditLeadJobAddress(_Model))
                    await Navigation.PopModalAsync();
                else
                    await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.SomethingWentWrongCouldSave, GaltaNia.Resources.Global.Ok);
            }
        }


    }
}
