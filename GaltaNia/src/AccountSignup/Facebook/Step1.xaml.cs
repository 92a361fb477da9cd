/*
 * Collects the city, area, address and optional mobile number for a Facebook signup wizard step,
 * then registers and signs in the user. When the page first appears, cities are read from the
 * mobile service. If none are there, they are synced from the server in the background and bound
 * on the main thread. Areas for the chosen city are loaded the same way when needed and picked on
 * a modal AreaSearch page, whose AreaAdded event writes the area name into lblAreaSearch. The
 * continue button validates the form and copies city and area into the SignUpModel held in
 * BindingContext. RegisteredUser then checks the email, saves a new user, logs in with the
 * "facebook" provider and routes by sign-in status.
 */
using Acr.UserDialogs;
using GaltaNia.Common;
using GaltaNia.Identity;
using GaltaNia.Logging;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Messaging;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace GaltaNia.AccountSignup.Facebook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step1 : StepPageBase
    {
        /// <summary>
        /// Set only by the city picker handler; the area lookup and the continue handler read its
        /// Id and Name.
        /// </summary>
        public City _SelectedCity { get; set; }
        private IMobileService _Service { get; set; }
        /// <summary>
        /// Becomes true only after a successful city sync; together with the ItemsSource check it
        /// keeps OnAppearing from loading cities again.
        /// </summary>
        private bool _Isloaded { get; set; }
        /// <summary>
        /// Hands the base class the progress bar named WizardProgressBar.
        /// </summary>
        protected override ProgressBar ProgressBar { get { return this.WizardProgressBar; } }
        public Step1()
        {
            InitializeComponent();
            var CancelClickGesture = new TapGestureRecognizer();
            CancelClickGesture.Tapped += (s, e) =>
            {
                CancelClicked();
            };

            // Resolved once; GetCities and GetAreas read from it again after a successful sync so
            // the synced rows are picked up.
            _Service = Registry.Get<IMobileService>();


            CityPicker.SelectedIndexChanged += CityPicker_SelectedIndexChanged;

            var AreaSearchClickGesture = new TapGestureRecognizer();
            AreaSearchClickGesture.Tapped += AreaSearchTapGesture_Tapped;
            lblAreaSearch.GestureRecognizers.Add(AreaSearchClickGesture);

            btnContinue.Clicked += BtnContinue_Clicked;

            MobileNumber.Keyboard = Keyboard.Telephone;
            SearchLabelStack.Padding = new Thickness(1.6);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only on first appearance with nothing bound; coming back to the page keeps the
            // existing list and selection.
            if (!_Isloaded && CityPicker.ItemsSource == null)
            {
                var Cities = _Service.GetAllCites();

                // Cities already present are bound directly; an empty list starts a server sync
                // instead.
                if (Cities.Count > 0)
                {
                    BindCities(Cities);
                }
                else
                {
                    GetCities();
                }
            }
        }
        #region Methods
        private void GetCities()
        {
            try
            {
                // When offline this method does nothing, so the picker stays empty until the page
                // appears again.
                if (CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Black);
                    });
                    // Written by the background task and read in the continuation, which starts
                    // only after the task ends. ContinueWith also runs when the task faults, so a
                    // thrown sync leaves this false and the failure alert shows; the surrounding
                    // catch does not see such exceptions.
                    bool serverCall = false;
                    Task.Run(async () =>
                    {
                        serverCall = await Registry.Get<MobileService>().SyncCities();
                    }).ContinueWith((result) =>
                    {
                        // The continuation runs on a pool thread, so hiding the loader, binding
                        // and alerts are sent back to the main thread.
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
            catch (Exception exc)
            {
                Logger.LogException("GetCities", exc);
            }
        }
        /// <summary>
        /// ItemDisplayBinding on "Name" makes the picker show each City's Name while SelectedItem
        /// stays the City object.
        /// </summary>
        void BindCities(List<City> cities)
        {
            CityPicker.ItemsSource = cities;
            CityPicker.ItemDisplayBinding = new Binding("Name");
        }
        /// <summary>
        /// Syncs the areas of _SelectedCity, then reads them back; zero areas after a good sync
        /// gives an info alert instead of opening the search page.
        /// </summary>
        private void GetAreas()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        UserDialogs.Instance.ShowLoading(GaltaNia.Resources.Global.Loading, MaskType.Black);
                    });

                    bool serverCall = false;
                    Task.Run(async () =>
                    {

                        // _SelectedCity is read when the task runs, so a city changed meanwhile
                        // would be the one synced.
                        serverCall = await Registry.Get<MobileService>().SyncAreas(_SelectedCity.Id);


                    }).ContinueWith((result) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (serverCall)
                            {
                                UserDialogs.Instance.HideLoading();
                                var areas = _Service.GetAreasByCityId(_SelectedCity.Id);
                                if (areas.Count > 0)
                                {
                                    NavigateToAreaSearch(areas);
                                }
                                else
                                {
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
                else
                {
                    // Unlike GetCities, the offline case here tells the user.
                    DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException("GetCities", exc);
            }
        }
        #endregion
        #region ValidateFeilds

        /// <summary>
        /// Accepts three shapes: a +92 or 0092 prefix with optional hyphens, then 3 and 7 digits;
        /// exactly 11 digits; or 4 digits, a hyphen, 7 digits. "+92-300-1234567", "03001234567" and
        /// "0300-1234567" match; "0300 1234567" fails on the space. Callers pass only non-empty
        /// text.
        /// </summary>
        private bool IsValidPhone(string phone)
        {
            string pattern = @"^((\+92)|(0092))-{0,1}\d{3}-{0,1}\d{7}$|^\d{11}$|^\d{4}-\d{7}$";
            return Regex.IsMatch(phone, pattern);
        }

        #endregion
        /// <summary>
        /// The AreaAdded handler is attached before the modal is pushed, so a pick on that page
        /// reaches lblAreaSearch; the push is not awaited.
        /// </summary>
        void NavigateToAreaSearch(List<Area> areas)
        {
            var AreaSearchPage = new AreaSearch(areas);
            AreaSearchPage.AreaAdded += HandleAreasAddedSucceeded;
            Navigation.PushModalAsync(AreaSearchPage);
        }
        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, which leaves the previous city in place. A
        /// new city clears the area label so an area of the old city cannot be submitted.
        /// </summary>
        void CityPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var selectedCityIndex = picker.SelectedIndex;

            if (selectedCityIndex != -1)
            {
                _SelectedCity = (City)picker.ItemsSource[selectedCityIndex];
                lblAreaSearch.Text = string.Empty;
            }
        }
        /// <summary>
        /// Areas already stored for the city open the search page at once; only an empty list
        /// triggers a server sync through GetAreas.
        /// </summary>
        void AreaSearchTapGesture_Tapped(object sender, EventArgs e)
        {
            if (CityPicker.SelectedItem == null)
            {
                DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);
                return;
            }
            var areas = _Service.GetAreasByCityId(_SelectedCity.Id);
            if (areas.Count > 0)
            {
                NavigateToAreaSearch(areas);
            }
            else
            {
                GetAreas();
            }
        }

        /// <summary>
        /// Anything other than ItemTappedEventArgs carrying an Area is ignored and the label keeps
        /// its text.
        /// </summary>
        void HandleAreasAddedSucceeded(object sender, EventArgs e)
        {
            var eArgs = e as ItemTappedEventArgs;

            if (eArgs != null)
            {
                var Area = eArgs.Item as Area;

                if (Area != null)
                {
                    lblAreaSearch.Text = Area.Name;
                }
            }

        }

        /// <summary>
        /// Checks run in order city, area, address, phone, and the first failure alerts and stops.
        /// The mobile number is optional and is checked only when entered; a bad one gets the
        /// general "complete the fields" message.
        /// </summary>
        private async void BtnContinue_Clicked(object sender, EventArgs args)
        {
            await Task.Run(() =>
            {
                if (CityPicker.SelectedItem == null)
                {
                    UserDialogs.Instance.HideLoading();
                    DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectCityFirst, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                if (String.IsNullOrEmpty(lblAreaSearch.Text))
                {
                    UserDialogs.Instance.HideLoading();
                    DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseSelectAreaFirst, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                if (String.IsNullOrEmpty(AddressEntry.Text))
                {
                    UserDialogs.Instance.HideLoading();
                    DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.PleaseInsertAddress, GaltaNia.Resources.Global.Cancel);
                    return;
                }
                if (!String.IsNullOrEmpty(MobileNumber.Text))
                {
                    if (!IsValidPhone(MobileNumber.Text))
                    {
                        UserDialogs.Instance.HideLoading();
                        DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.ToContinuePleaseCompleteFollowingFields, GaltaNia.Resources.Global.Cancel);
                        return;
                    }
                }
                var model = this.BindingContext as SignUpModel;
                // The city and area must be set before RegisteredUser runs, because RegisteredUser
                // reads its data from the same binding context.
                model.City = _SelectedCity.Name;
                model.CityId = _SelectedCity.Id;
                model.Area = lblAreaSearch.Text;

                // It shows alerts and pages, so it runs on the main thread.
                Device.BeginInvokeOnMainThread(RegisteredUser);
            });

        }

        /// <summary>
        /// ClientId is fixed at 1 before the lookup and the same value goes into the saved user.
        /// </summary>
        private async void RegisteredUser()
        {



            var service = Registry.Get<IAuthenticationService>();
            var _Model = this.BindingContext as SignUpModel;
            _Model.ClientId = 1;

            var response = await service.GetRegisteredUser(_Model.Email, _Model.ClientId);

            // A non-null lookup result means the email already has an account, so nothing is saved
            // and the user is sent to Login.
            if (response != null)
            {
                await DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.EmailIsAlreadyRegisteredWithUsKindlyLogin, GaltaNia.Resources.Global.Cancel);
                // This push goes through the application's main page, while the status branches
                // below use this page's Navigation.
                await Application.Current.MainPage.Navigation.PushAsync(new Login());
            }
            else
            {



                // Type is always "Customer" and ConfirmPassword is copied from Password, so the
                // pair always matches.
                var model = new RegisteredUser
                {
                    Type = "Customer",
                    ClientId = _Model.ClientId,
                    Area = _Model.Area,
                    City = _Model.City,
                    CityId = _Model.CityId,
                    Address = _Model.Address,
                    FirstName = _Model.FirstName,
                    Email = _Model.Email,
                    MobilePhone = _Model.MobileNumber,
                    LastName = _Model.LastName,
                    ProfilePicture = _Model.ProfileImagePath,
                    Password = _Model.Password,
                    ConfirmPassword = _Model.Password,
                    Altitude = _Model.Altitude,
                    Latitude = _Model.Latitude,
                    Longitude = _Model.Longitude,
                    Accuracy = _Model.Accuracy
                };
                // A false Save shows an error and leaves the user on this step.
                if (await service.Save(model))
                {
                    // Signs in with an empty password under the "facebook" provider right after
                    // the save.
                    var loginStatus = await service.LoginAsync(model.Email, string.Empty, "facebook");
                    // Failed, SuccessVersionOutdated and UserLocked alert and open Login.
                    // SuccessUpdateRequired alerts, then goes on into Main like the default case.
                    switch (loginStatus)
                    {
                        case SignInStatus.Failed:
                            await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.RegisteringUser, GaltaNia.Resources.Global.Ok);
                            await Navigation.PushAsync(new Login());
                            break;
                        case SignInStatus.SuccessUpdateRequired:
                            await DisplayAlert(GaltaNia.Resources.Global.UpdateAvailable, GaltaNia.Resources.Global.ThereIsNewUpdateAvailablePleaseUpdateToNewApp, GaltaNia.Resources.Global.Ok);
                            await Navigation.PopModalAsync();
                            Application.Current.MainPage = new NavigationPage(new Main());
                            break;
                        case SignInStatus.SuccessVersionOutdated:
                            await DisplayAlert(GaltaNia.Resources.Global.AppIsLocked, GaltaNia.Resources.Global.YouAreUsingUnstableOrOldVersionOfApp, GaltaNia.Resources.Global.Ok);
                            await Navigation.PushAsync(new Login());
                            break;
                        case SignInStatus.UserLocked:
                            await DisplayAlert(GaltaNia.Resources.Global.InvalidGrant, GaltaNia.Resources.Global.UserIsLocked, GaltaNia.Resources.Global.Ok);
                            await Navigation.PushAsync(new Login());
                            break;
                        // Every other status, including success, closes the wizard and continues to Main.
                        default:
                            // The modal is popped before MainPage is replaced with a new
                            // NavigationPage over Main.
                            await Navigation.PopModalAsync();
                            Application.Current.MainPage = new NavigationPage(new Main());
                            break;
                    }
                }
                else
                {
                    await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.RegisteringUser, GaltaNia.Resources.Global.Cancel);
                }



            }



        }

    }
}
