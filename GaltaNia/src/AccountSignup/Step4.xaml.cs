/*
 * Collects and checks the mobile number on a sign-up wizard step. The Next handler strips hyphens
 * and spaces and tests the pattern locally, then asks the mobile service whether the number is
 * free; only then is it stored on the bound SignUpModel and the wizard advanced. Failures are kept
 * in a result object and shown as one alert after the async work ends. A tap flag blocks repeat
 * presses until an error or the page reappearing clears it.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.AccountSignup {
using GaltaNia.Common;
using GaltaNia.Data;

using Acr.UserDialogs;
using FFImageLoading.Forms;
using System.Linq;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step4 : StepPageBase {
        public Step4() {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS) {
                Title = GaltaNia.Resources.Global.SignUp;
            }
            MobileNumber.Keyboard = Keyboard.Telephone;
        }

        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        /// <summary>
        /// After a successful advance this stays set, so the button does nothing until OnAppearing
        /// resets it when the user comes back to this page.
        /// </summary>
        public bool _IsTapped = false;

        protected override void OnAppearing() {
            base.OnAppearing();
            _IsTapped = false;
        }

        private bool IsValidPhone(string phone)
        {
            // Example: "+92-300-1234567" becomes "+923001234567" after stripping and matches the
            // first alternative (+92, three digits, seven digits), while "03001234567" matches the
            // eleven-digit one.
            var MobileNumberPatterns = new string[] { @"^((\+92)|(0092))-{0,1}\d{3}-{0,1}\d{7}$|^\d{11}$|^\d{4}-\d{7}$" };
            Regex rx = new Regex(MobileNumberPatterns[0]);
            return rx.IsMatch(phone);
        }
        async void NextButton_ClickedAsync(object sender, EventArgs e) {
            try
            {
                if (_IsTapped) return;
                _IsTapped = true;

                // The lambda below replaces this captured value, so the check after the await sees
                // the error it set.
                var result = new { IsError = false, ErrorMessage = string.Empty };
                await new Func<Task>(async () =>
                {
                    string number = (MobileNumber.Text ?? string.Empty).Replace("-", "").Replace(" ", "");
                    if (!IsValidPhone(number))
                    {
                        UserDialogs.Instance.HideLoading();
                        result = new { IsError = true, ErrorMessage = "Invalid Mobile Number" };
                        return;
                    }

                    // lets check mobile number uniqueness
                    number = MobileNumber.Text.Replace("-", "").Replace(" ", "");
                    // The server's errors are shown as they come; otherwise it finds the number
                    // valid only when no customer uses it yet.
                    var verifyResponse = await Registry.Get<IMobileService>().GetValidMobileNoAsync(number);
                    if (verifyResponse.Errors.Any())
                    {
                        result = new { IsError = true, ErrorMessage = string.Join(Environment.NewLine, verifyResponse.Errors) };
                        return;
                    }
                    var exists = !verifyResponse.IsValid;
                    if (exists)
                    {
                        result = new { IsError = true, ErrorMessage = "Mobile number already Exists. Please provide another!" };
                        return;
                    }
                    // Writing to the bound model before NextAsync lets later steps read the
                    // cleaned number.
                    var endUser = (SignUpModel)BindingContext;
                    endUser.MobileNumber = number;

                    await Wizard.NextAsync(this);
                })();

                if (result.IsError)
                {
                    _IsTapped = false;
                    UserDialogs.Instance.Alert(result.ErrorMessage);
                }
            }
            catch (Exception ex) {
                // Clearing the flag lets the user retry after a service or network exception.
                _IsTapped = false;
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(GaltaNia.Resources.Global.ExceptionMessage);
            }
        }
    }
}
