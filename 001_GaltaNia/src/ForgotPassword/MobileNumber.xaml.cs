using System;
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
        public bool _IsTapped = false;
        public MobileNumber()
        {
            InitializeComponent();
            txtMobileNumber.Keyboard = Keyboard.Telephone;
        }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsTapped = false;
        }

        private bool IsValidPhone(string phone)
        {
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

                    if (IsValidPhone(txtMobileNumber.Text) && await IsNewMobileNo())
                    {
                        var otpModel = new ChangePasswordModel();
                        otpModel.MobileOtp = Crytography.GenerateOTP();
                        otpModel.MobileNumber = txtMobileNumber.Text;
                        otpModel.Pin = txtMobileNumber.Text;
                        var appType = Statics.CustomerInfo.AppType;
                        otpModel.MobileOtpBody = @"Use " + otpModel.MobileOtp + " to reset your Brightlane account password. Happy auto hunting! Support. brightlane.example";

                        SmsResponse response;
                        try
                        {
                             response = await Sms.SendSms(FixNumberForSendingSms(txtMobileNumber.Text),
                                                               otpModel.MobileOtpBody);
                        }
                         catch (TaskCanceledException)
                        {
                            response = new SmsResponse();
                            response.IsSent = false;
                            response.SmsId = 0;

                        }


                        if (response.IsSent == true && response.SmsId > 0)
                        {
                            Progress = 0.333;
                            Wizard.NextPage(new OTPNumberPage(response.SmsId, otpModel, null));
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
                Wizard.NextPage(new OTPNumberPage(0, null, null));
            }
        }

        private async System.Threading.Tasks.Task<bool> IsNewMobileNo()
        {
            bool isValid = false;

            try
            {
                var isValidationNumber = await ApiService.GetValidMobileNumberNotExistAsync(txtMobileNumber.Text);

                if (isValidationNumber.IsSuccessful)
                    isValid = true;
                else
                    isValid = false;
            }
            catch (TaskCanceledException)
            {
                Wizard.NextPage(new OTPNumberPage(0, null, null));
            }

            return isValid;
        }

        private string FixNumberForSendingSms(string phone)
        {
            if (phone.StartsWith("0092"))
            {
                return new Regex(Regex.Escape("0092")).Replace(phone, "+92", 1);
            }
            else if (phone.StartsWith("03"))
            {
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
            this.NextButton.IsEnabled = true;
        }
    }
}
