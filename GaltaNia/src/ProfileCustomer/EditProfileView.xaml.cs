/*
 * Shows a profile editing view bound to a display model built from the given user. Each field tap
 * opens a matching edit page as a modal inside a NavigationPage and passes it the same model
 * instance this view is bound to. A shared tap flag stops a second modal from being pushed while
 * one push is in progress. Logout ends any Facebook session, then logs out through the registered
 * authentication service, and swaps the main page for a login page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Identity;
using Plugin.Connectivity;
using Plugin.FacebookClient;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileView : ContentView
    {
        /// <summary>
        /// Shared by the five edit tap handlers: set when a handler starts a push and cleared when
        /// that push task finishes, so fast repeated taps are ignored.
        /// </summary>
        public bool _IsTapped;
        public ProfileDisplayModel _Model { get; set; }

        public EditProfileView(User user)
        {
            InitializeComponent();
            LoadData(user);
        }

        private void LoadData(User user)
        {
            // Every edit page opened later receives this same instance.
            _Model = new ProfileDisplayModel(user);
            BindingContext = _Model;
        }

        async void OnNameTapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // The flag is cleared in a continuation once the push task finishes, so taps are
                // accepted again after the modal has been pushed.
                await Navigation.PushModalAsync(new NavigationPage(new ProfileNameEdit(_Model))).ContinueWith(x =>
                {
                    if (x.IsCompleted)
                    {
                        _IsTapped = false;
                    }
                });
            }

        }

        async void OnMobilePhoneTapped(object sender, EventArgs e)
        {

             if (!_IsTapped)
            {
                _IsTapped = true;

                await Navigation.PushModalAsync(new NavigationPage(new ProfileMobileEdit(_Model))).ContinueWith(x =>
                {
                    if (x.IsCompleted)
                    {
                        _IsTapped = false;
                    }
                });
            }


        }

        async void OnHomePhoneTapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;

                await Navigation.PushModalAsync(new NavigationPage(new ProfileHomePhoneEdit(_Model))).ContinueWith(x =>
                {
                    if (x.IsCompleted)
                    {
                        _IsTapped = false;
                    }
                });
            }
        }

        async void OnCityTapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // Only the city editor checks connectivity first. When offline it shows an alert
                // instead and resets the flag after the alert closes, so the user can try again.
                if (CrossConnectivity.Current.IsConnected)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new ProfileCityEdit(_Model))).ContinueWith(x =>
                    {
                        if (x.IsCompleted)
                        {
                            _IsTapped = false;
                        }
                    });
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("No Internet", "Please check your internet connection.", "OK");
                    _IsTapped = false;
                }
            }
        }

        async void OnChangePasswordTapped(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                await Navigation.PushModalAsync(new NavigationPage(new ChangePassword(_Model))).ContinueWith(x =>
                {
                    if (x.IsCompleted)
                    {
                        _IsTapped = false;
                    }
                });
            }
            
        }
        
        void OnLogoutTapped(object sender, EventArgs e)
        {
            // Facebook logout runs only when a Facebook session exists.
            if (CrossFacebookClient.Current.IsLoggedIn)
                CrossFacebookClient.Current.Logout();

            Registry.Get<IAuthenticationService>().Logout();

            // Replacing MainPage instead of pushing a page leaves no back navigation into the
            // profile screens.
            Application.Current.MainPage = new NavigationPage(new Login());
        }
    }
}
