/*
 * Collects a new customer's sign-up details through data binding, checks them, and registers the
 * user through the authentication service. The constructor binds the page to a fresh
 * RegisteredUser and wires up both buttons. The sign-up handler reads the bound values and gathers
 * every validation failure into a single alert. It then checks that the email is not already
 * registered under client 1, saves the user and, on success, leaves the page. The sign-in control
 * just goes back one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GaltaNia.Identity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Signup : ContentPage
    {
        /// <summary>
        /// The trimmed email is matched against this pattern without regard to case; a match that
        /// runs past the 250 ms timeout throws and ends up in the handler's catch block.
        /// </summary>
        internal const string emailRegex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
             @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
        public RegisteredUser _Model { get; set; }
        public Signup()
        {
            InitializeComponent();
            _Model = new RegisteredUser();
            // Binding to _Model lets the XAML fields write straight into the same object the
            // sign-up handler checks and saves.
            BindingContext = _Model;
            NavigationPage.SetHasNavigationBar(this, false);
            var signInTapGestureRecognizer = new TapGestureRecognizer();
            signInTapGestureRecognizer.Tapped += SignInButton_Clicked;
            SigninButton.GestureRecognizers.Add(signInTapGestureRecognizer);
            SignupButton.Clicked += SignUpButton_Clicked;
        }

        async void SignUpButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var userService = Registry.Get<IAuthenticationService>();

                // Every check runs before anything is shown, so the user sees all problems at
                // once, joined by new lines in one alert.
                var errorMessageLists = new List<string>();
                if (string.IsNullOrEmpty(_Model.FirstName)) 
                { 
                    errorMessageLists.Add(GaltaNia.Resources.Global.FirstNameIsRequired); 
                }
                if (string.IsNullOrEmpty(_Model.LastName))
                { 
                    errorMessageLists.Add(GaltaNia.Resources.Global.LastNameIsRequired); 
                }

                if (string.IsNullOrEmpty(_Model.Email))
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.EmailIsRequired);
                }
                else if (!Regex.IsMatch(_Model.Email.Trim(), emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.EmailIsNotValid);
                }
                
                if (string.IsNullOrEmpty(_Model.MobilePhone))
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.MobileNumberIsRequired);
                }
                
                if (string.IsNullOrEmpty(_Model.Password))
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.PasswordIsRequired);
                }
                else if (_Model.Password.Length < 6)
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.PasswordMustBe6CharactersLong);
                }
                if (string.IsNullOrEmpty(_Model.ConfirmPassword))
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.ConfirmPasswordIsRequired);
                }
                // This runs even when a field is empty: Password null and ConfirmPassword ""
                // compare unequal and add this message next to the required one, while two nulls
                // compare equal.
                if (_Model.Password != _Model.ConfirmPassword)
                {
                    errorMessageLists.Add(GaltaNia.Resources.Global.PasswordAndConfirmPasswordMustBeSame);
                }
                if (errorMessageLists.Any())
                {
                    await DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, errorMessageLists), GaltaNia.Resources.Global.Cancel);
                    return;
                }
                // These are set only after validation passes and before the lookup, because the
                // existence check is scoped by ClientId.
                _Model.ClientId = 1;
                _Model.Type = "Customer";
                var existUser = await userService.GetRegisteredUser(_Model.Email, _Model.ClientId);
                if (existUser != null)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, GaltaNia.Resources.Global.UserEmailIsAlreadyExits, GaltaNia.Resources.Global.Cancel);
                    return;
                }

                var saved = await userService.Save(_Model);

                if (saved)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.Success, GaltaNia.Resources.Global.UserRegistered, GaltaNia.Resources.Global.Ok);
                    // The page is left only after the user closes the success alert, because
                    // DisplayAlert is awaited first.
                    await Application.Current.MainPage.Navigation.PopAsync(true);
                }
                else
                {
                    await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.RegisteringUser, GaltaNia.Resources.Global.Cancel);
                }
            }
            catch 
            { 
                // Any exception, including a regex timeout or a failing service call, ends here
                // and shows the same message as a failed save.
                await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.RegisteringUser, GaltaNia.Resources.Global.Cancel);
            }
        }

        void SignInButton_Clicked(object sender, EventArgs e)
        {
            // Returns to the previous page on this page's navigation stack.
            Navigation.PopAsync();
        }
    }
}
