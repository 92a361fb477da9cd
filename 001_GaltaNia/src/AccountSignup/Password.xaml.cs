using System;
using System.Linq;
using Acr.UserDialogs;
using GaltaNia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.AccountSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Password : StepPageBase
    {
        /// <summary>
        /// Double-tap guard. It is set on the first tap, cleared when the input is empty or fails
        /// validation, and reset each time the page appears.
        /// </summary>
        public bool _IsTapped;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the guard here lets the user submit again after coming back to this step.
            _IsTapped = false;
            NextButton.IsEnabled = true;
        }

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
            // Taps that arrive while an earlier tap is still being handled are ignored, so only
            // one registration request is in flight at a time.
            if (_IsTapped == false)
            {
                _IsTapped = true;
                if (!string.IsNullOrEmpty(txtPassword.Text))
                {
                    // Both the password and its confirmation go to the validator, together with
                    // the account context.
                    if (PasswordValidator.IsValid((AccountContext) AppContext, txtPassword.Text,
                        txtConfirmPassword.Text))
                    {
                        var response =
                            await UserProxy.Instance.UpdateRegistration(new RestIntegration.UpdateRegistrationRequest()
                            {
                                UserId = Foundation.AppContext.Current.UserId.ToString(),
                                Password = txtPassword.Text,
                                Step = "Password"
                            });
                        // The wizard moves to the next step only on a Success response.
                        if (response.RestResponse == RestIntegration.RestResponseType.Success)
                        {
                            NextPage();
                        }
                    }
                    else
                    {
                        _IsTapped = false;
                    }
                }
                else
                {
                    // An empty password stops the step before validation is tried.
                    await UserDialogs.Instance.AlertAsync(GaltaNia.Resources.Global.RequiredFieldErrorMessage,
                        GaltaNia.Resources.Global.Validation);
                    _IsTapped = false;
                }
            }

        }

        private bool CheckPasswordComplexity(string password)
        {
            bool hasLetter = password.Any(char.IsLetter);
            bool hasNumber = password.Any(char.IsNumber);

            return hasLetter & hasNumber;
        }

    }
}
