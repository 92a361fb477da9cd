/*
 * The password step of a sign-up wizard. When Next is tapped, it checks that the password matches
 * its confirmation and holds a letter and a digit. It then saves a customer built from the
 * wizard's shared SignUpModel through the registered authentication service, and moves the wizard
 * on only if the save returns true. A tap flag ignores repeat taps while a save is pending, and
 * OnAppearing clears it again.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using GaltaNia.Common;
using GaltaNia.Identity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.AccountSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Password : StepPageBase
    {
        /// <summary>
        /// Set on the first accepted tap and cleared when validation fails or the page appears
        /// again; while it is true, further taps do nothing.
        /// </summary>
        public bool _IsTapped;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-arms the Next handler each time this step is shown.
            _IsTapped = false;
            NextButton.IsEnabled = true;
        }

        /// <summary>
        /// Hands the base page this page's own progress bar from the XAML.
        /// </summary>
        protected override ProgressBar ProgressBar
        {
            get { return WizardProgressBar; }
        }

        public Password()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == "iOS")
            {
                Title = GaltaNia.Resources.Global.SignUp;
            }

        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (_IsTapped == false)
            {
                // Set before the first await, so a second tap during the save is ignored.
                _IsTapped = true;
                if (!string.IsNullOrEmpty(txtPassword.Text))
                {
                    // The password must match its confirmation and hold a letter and a digit.
                    if (txtPassword.Text == txtConfirmPassword.Text && CheckPasswordComplexity(txtPassword.Text))
                    {
                        // The account is registered with everything the earlier steps put on the
                        // wizard's model.
                        var model = (SignUpModel)BindingContext;
                        var response =
                            await Registry.Get<IAuthenticationService>().Save(new RegisteredUser()
                            {
                                Type = "Customer",
                                ClientId = model.ClientId,
                                FirstName = model.FirstName,
                                LastName = model.LastName,
                                Email = model.Email,
                                MobilePhone = model.MobileNumber,
                                City = model.City,
                                CityId = model.CityId,
                                Area = model.Area,
                                Address = model.Address,
                                ProfilePicture = model.ProfileImagePath,
                                Latitude = model.Latitude,
                                Longitude = model.Longitude,
                                Accuracy = model.Accuracy,
                                Altitude = model.Altitude,
                                Password = txtPassword.Text,
                                ConfirmPassword = txtConfirmPassword.Text
                            });
                        // The wizard advances only when Save reports success.
                        if (response)
                        {
                            await Wizard.NextAsync(this);
                        }
                    }
                    else
                    {
                        // A mismatched or too-simple password is rejected with no message;
                        // clearing the flag lets the user correct it and tap again.
                        _IsTapped = false;
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(GaltaNia.Resources.Global.RequiredFieldErrorMessage,
                        GaltaNia.Resources.Global.Validation);
                    // Cleared only after the alert is dismissed.
                    _IsTapped = false;
                }
            }

        }

        private bool CheckPasswordComplexity(string password)
        {
            // IsLetter and IsNumber accept any Unicode letter or number, so "abc1" passes and
            // "abcdef" fails.
            bool hasLetter = password.Any(char.IsLetter);
            bool hasNumber = password.Any(char.IsNumber);

            return hasLetter & hasNumber;
        }

    }
}
