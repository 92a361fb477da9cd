/*
 * A sign-up wizard page that collects a city from a picker and an area from a modal search list,
 * then stores the city name, city id and area text on the SignUpModel before moving the wizard on.
 * When the page appears, cities are read from the local service. If none are stored, they are
 * synced from the server on a background task and bound on the main thread. Tapping the area label
 * checks the address, landmark and city, syncs that city's areas and opens AreaSearch, whose
 * AreaAdded event writes the chosen name back to the label. The flags _Isloaded and IsAreaTapped
 * are shared between the lifecycle handlers and the background continuations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GaltaNia.Common;
using GaltaNia.Data;
using GaltaNia.Logging;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.AccountSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step3 : StepPageBase
    {
        /// <summary>
        /// While true, a tap on the area label stops at the first check and never loads areas.
        /// OnAppearing resets it to false.
        /// </summary>
        public bool _IsTapped;
        /// <summary>
        /// Blocks a second area load while one is pending. The tap handler sets it, and it is
        /// cleared on failure, on an empty result, when offline and on every appearance.
        /// </summary>
        public bool IsAreaTapped = false;
        public City _SelectedCity { get; set; }
        private IMobileService _Service { get; set; }
        /// <summary>
        /// Set once cities are bound or requested, and cleared in OnDisappearing.
        /// </summary>
        private bool _Isloaded { get; set; }


        public Step3()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                Title = GaltaNia.Resources.Global.SignUp;
            }

            // Local reads go through this interface instance, but the syncs in GetCities and
            // GetAreas fetch the concrete MobileService from the registry.
            _Service = Registry.Get<IMobileService>();
            CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += AreaSearchTapGesture_Tapped;
            lblAreaSearch.GestureRecognizers.Add(gesture);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both conditions must hold. Returning after OnDisappearing clears _Isloaded, yet the
            // cities are not reloaded while the picker still holds its earlier ItemsSource.
            if (!_Isloaded && CityPicker.ItemsSource == null)
            {
                CityPicker.ItemsSource = null;
                var cities = _Service.GetAllCites();
                if (cities.Count > 0)
                {
                    BindCities(cities);
                }
                else
                {
                    GetCities();
                }
                // This is set before an asynchronous GetCities finishes. If the device is offline,
                // GetCities does nothing and the picker stays empty until the page disappears and
                // reappears.
                _Isloaded = true;
            }
            // Resetting on each appearance lets the area label be tapped again after the
            // AreaSearch modal closes.
            _IsTapped = false;
            IsAreaTapped = false;
        }

        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }

        /// <summary>
        /// A sign-up missing a first or last name goes back one page. Only otherwise does the
        /// location step run.
        /// </summary>
        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            var model = (SignUpModel)BindingContext;
            if (string.IsNullOrEmpty(model.FirstName) || string.IsNullOrEmpty(model.LastName))
            {
                // The wizard is told about the step back before the page is popped.
                Wizard.Back(this);
                await Navigation.PopAsync();
            }
            else
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                if (status != PermissionStatus.Granted)
                {
                    status = await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
                }

                // The location step opens whether or not the permission was granted. The chosen
                // city and area go on the model for the registration.
                model.City = _SelectedCity?.Name;
                // With no city chosen, the id falls back to Guid.Empty and City is null.
                model.CityId = _SelectedCity?.Id ?? Guid.Empty;
                // The area is the label text, which is emptied whenever a different city is
                // picked.
                model.Area = lblAreaSearch.Text;

                await Wizard.NextAsync(this);
            }
        }

        #region City And Area Selection

        private void GetCities()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Clear);
                    });

                    // The closure captures serverCall, which the background task writes and the
                    // continuation reads after that task ends. If SyncCities throws, the task
                    // faults but ContinueWith still runs, serverCall stays false and the failure
                    // alert shows.
                    bool serverCall = false;
                    Task.Run(async () => { serverCall = await Registry.Get<MobileService>().SyncCities(); }).ContinueWith(result =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (serverCall)
                            {
                                UserDialogs.Instance.HideLoading();
                                BindCities(_Service.GetAllCites());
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
            catch (Exception e)
            {
                // Only the synchronous part reaches this catch. Errors inside the background task
                // show up as serverCall staying false.
                Logger.LogException("GetCities", e);
            }
        }

        private void GetAreas()
        {
            try
            {
                bool serverCall = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Clear);
                    });

                    // _SelectedCity is non-null here because the tap handler checks it before
                    // calling GetAreas.
                    Task.Run(async () => { serverCall = await Registry.Get<MobileService>().SyncAreas(_SelectedCity.Id); }).ContinueWith(result =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (serverCall)
                            {
                                UserDialogs.Instance.HideLoading();
                                // Areas are read from local storage after a successful sync, not
                                // taken from the sync result.
                                var areas = _Service.GetAreasByCityId(_SelectedCity.Id);
                                if (areas.Count > 0)
                                {
                                    NavigateToAreaSearch(areas);
                                }
                                else
                                {
                                    DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.NoAreasFound, GaltaNia.Resources.Global.Cancel);
                                    IsAreaTapped = false;
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.ProcessFailedToGetDataFromServer, GaltaNia.Resources.Global.Cancel);
                                IsAreaTapped = false;
                            }
                        });
                    });
                }
                else
                {
                    DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
                    IsAreaTapped = false;
                }
            }
            catch (Exception e)
            {
                Logger.LogException("GetCities", e);
            }
        }

        #region City

        private void BindCities(List<City> cities)
        {
            CityPicker.ItemsSource = cities;
            // Each City is shown in the picker by its Name property.
            CityPicker.ItemDisplayBinding = new Binding("Name");
        }

        private void CityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // An index of -1 means nothing is selected, for example after ItemsSource is replaced,
            // so the current city is kept.
            if (selectedIndex != -1)
            {
                _SelectedCity = (City)picker.ItemsSource[selectedIndex];
                // Clearing the area stops an area from the previous city from being saved with the
                // new one.
                lblAreaSearch.Text = string.Empty;
            }
        }
        #endregion

        #region Area
        private async void AreaSearchTapGesture_Tapped(object sender, EventArgs e)

        {
            var loginErrorText = "";
            var landmarkErrorText = "";
            // The checks run in order: address, then landmark, then city. Areas load only when all
            // three pass and IsAreaTapped shows no load pending.
            if (string.IsNullOrEmpty(AddressEntry.Text) || _IsTapped)
            {
                loginErrorText = GaltaNia.Resources.Global.AddressRequired;
            }
            else if (string.IsNullOrEmpty(LandmarkEntry.Text) || _IsTapped)
            {
                landmarkErrorText = GaltaNia.Resources.Global.LocationNameIsMandatory;
            }
            else if (_SelectedCity == null || _IsTapped)
            {
                await DisplayAlert(GaltaNia.Resources.Global.City, GaltaNia.Resources.Global.PleaseSelectYourCity, GaltaNia.Resources.Global.Cancel);
            }
            else
            {
                if (!IsAreaTapped)
                {
                    IsAreaTapped = true;
                    try
                    {
                        GetAreas();
                        // This runs as soon as GetAreas returns, before its background sync has
                        // finished.
                        lblAreaSearch.BackgroundColor = Color.Transparent;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("GetAreas", ex);
                    }
                }
            }
        }

        private void HandleAreasAddedSucceeded(object sender, EventArgs e)
        {
            // The handler accepts plain EventArgs but acts only on ItemTappedEventArgs whose Item
            // is an Area.
            var itemTappedEventArgs = e as ItemTappedEventArgs;
            if (itemTappedEventArgs != null)
            {
                var SelectedArea = itemTappedEventArgs.Item as Area;
                if (SelectedArea != null)
                {
                    lblAreaSearch.Text = SelectedArea.Name;
                }
            }
        }
        private void NavigateToAreaSearch(List<Area> areas)
        {
            var areaSearch = new AreaSearch(areas);
            // Each call builds a fresh AreaSearch, so the handler is attached once per modal
            // instance.
            areaSearch.AreaAdded += HandleAreasAddedSucceeded;
            // The push is not awaited, so control goes back to the main-thread callback straight
            // away.
            Navigation.PushModalAsync(areaSearch);
        }
        #endregion
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the flag lets OnAppearing reload cities, though only if the picker's
            // ItemsSource is also null.
            _Isloaded = false;
        }
        #endregion
    }
}
