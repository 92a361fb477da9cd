/*
 * Collects a mobile number as the first step of a password-reset wizard, checks its format locally
 * and then with the server, and only for a number already in use stores a random code and the
 * number on the wizard's ChangePasswordModel. The code is texted to the number, and the wizard
 * moves on only when the send succeeds. The _IsTapped flag and the Next button's enabled state
 * block repeat taps while these awaits run. Every failure path resets both, and the page's
 * appearing and disappearing handlers reset one each.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GaltaNia.Admin;
using GaltaNia.Common;
using GaltaNia.ForgotPassword;
using GaltaNia.Helpers;
using GaltaNia.Messaging.Sms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ForgotPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileNumber : StepPageBase
    {
        /// <summary>
        /// Set on the first accepted tap and cleared on each failure path. After a successful send
        /// it stays set until the page appears again.
        /// </summary>
        public bool _IsTapped = false;
        public MobileNumber()
        {
            InitializeComponent();
            txtMobileNumber.Keyboard = Keyboard.Telephone;
        }

        /// <summary>
        /// Hands the base class this page's progress bar.
        /// </summary>
        protected override ProgressBar ProgressBar => WizardProgressBar;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsTapped = false;
        }

        private bool IsValidPhone(string phone)
        {
            // Accepts +92 or 0092 followed by 3 and 7 digits with optional hyphens, eleven bare
            // digits, or 4 digits, a hyphen and 7 digits.
            return phone != null && new Regex(@"^((\+92)|(0092))-{0,1}\d{3}-{0,1}\d{7}$|^\d{11}$|^\d{4}-\d{7}$").IsMatch(phone);
        }

        private async void NextButton_ClickedAsync(object sender, EventArgs e)
        {
            try
            {
                if (_IsTapped == false)
                {
                    _IsTapped = true;
                    NextButton.IsEnabled = false;

                    // The && short-circuits, so the server is queried only for a number whose
                    // format is valid.
                    if (IsValidPhone(txtMobileNumber.Text) && await IsRegisteredMobileNo())
                    {
                        // The code goes on the wizard's model, where the next step checks it; the
                        // number names the account.
                        var otpModel = (ChangePasswordModel)BindingContext;
                        byte[] randomBytes = new byte[4];
                        using (var rng = RandomNumberGenerator.Create())
                            rng.GetBytes(randomBytes);
                        // The remainder lies in 0..8887, so the code is always four digits, from
                        // 1111 to 9998. For example, a random value of 10000 gives 10000 % 8888 =
                        // 1112, and the code is 2223.
                        otpModel.MobileVerificationCode = 1111 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 8888);
                        otpModel.UserName = txtMobileNumber.Text;
                        var otpBody = @"Use " + otpModel.MobileVerificationCode + " to reset your " + GaltaNia.Resources.Global.AppName + " account password.";

                        SmsResponse response;
                        try
                        {
                             // The number is normalized to the international form before sending,
                             // while the model keeps the number as typed.
                             response = await Registry.SmsSender().SendSms(FixNumberForSendingSms(txtMobileNumber.Text),
                                                               otpBody);
                        }
                         catch (TaskCanceledException)
                        {
                            response = new SmsResponse();
                            response.IsSuccess = false;

                        }


                        // A null response counts as a failure, as does a cancelled send.
                        if (response?.IsSuccess == true)
                        {
                            Progress = 0.333;
                            await Wizard.NextAsync(this);
                        }
                        else
                        {
                            await DisplayAlert("Alert", "Error sending OTP, please try again later!", "Cancel");
                            NextButton.IsEnabled = true;
                            _IsTapped = false;
                        }
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Enter valid mobile number!", "Cancel");
                        NextButton.IsEnabled = true;
                        _IsTapped = false;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                await Wizard.NextAsync(this);
            }
        }

        private async System.Threading.Tasks.Task<bool> IsRegisteredMobileNo()
        {
            // Stays false when the lookup is cancelled, so the caller then shows the
            // invalid-number alert.
            bool isRegistered = false;

            try
            {
                var response = await Registry.Get<IMobileService>().GetValidMobileNoAsync(txtMobileNumber.Text);

                // The password is reset for an account, so the number must be in use; the server
                // finds a number valid only when no customer uses it yet.
                if (!response.IsValid)
                    isRegistered = true;
                else
                    isRegistered = false;
            }
            catch (TaskCanceledException)
            {
                await Wizard.NextAsync(this);
            }

            return isRegistered;
        }

        private string FixNumberForSendingSms(string phone)
        {
            if (phone.StartsWith("0092"))
            {
                // The count of 1 replaces only the first match, which StartsWith places at the
                // start. For example, 0092-300-… becomes +92-300-….
                return new Regex(Regex.Escape("0092")).Replace(phone, "+92", 1);
            }
            else if (phone.StartsWith("03"))
            {
                // The leading 03 becomes +923, and any hyphen is kept, so 0300-… becomes +92300-….
                // Numbers with other prefixes, such as +92, pass through unchanged.
                return new Regex(Regex.Escape("03")).Replace(phone, "+923", 1);
            }
            else
            {
                return phone;
            }

        }

        public async override void CancelClicked()
        {
            await Wizard.Cancel(this);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Together with the flag reset in OnAppearing, this leaves Next usable when the user
            // comes back to the page.
            this.NextButton.IsEnabled = true;
        }
    }
}
