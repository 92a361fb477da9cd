/*
 * Checks the SMS code the user types against the code held in the bound SignUpModel, and lets the
 * user have that code sent again. The Next handler validates the entry and shows any errors in an
 * alert. If the entry is valid, it requests location permission and moves the wizard on. The
 * _IsTapped flag, cleared in OnAppearing and after a failed check, blocks repeated Next taps. The
 * Resend handler counts attempts in ResendTry and picks its alert from that count and the send
 * result, sending to a number rewritten by FixNumberForSendingSms.
 */
using System;
using GaltaNia.Common;
using GaltaNia.Helpers;
using GaltaNia.Messaging.Sms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.AccountSignup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileNumberVerification : StepPageBase
    {
        /// <summary>
        /// Set on the first Next tap. It is cleared only when validation fails or the page appears
        /// again, so after a successful advance further taps do nothing until the page reappears.
        /// </summary>
        public bool _IsTapped;
        /// <summary>
        /// Counts Resend taps for the life of this page instance. It is never reset, so the count
        /// carries over across appearances.
        /// </summary>
        private int ResendTry;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the guard so that Next works again whenever the page is shown anew.
            _IsTapped = false;
        }

        public MobileNumberVerification()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "iOS")
            {
                Title = GaltaNia.Resources.Global.SignUp;
            }

            SmsVerificationCode.Keyboard = Keyboard.Numeric;
        }

        protected override ProgressBar ProgressBar => WizardProgressBar;

        async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;

                if (this.Wizard != null)
                {
                    // The code assumes BindingContext holds a SignUpModel, since its
                    // SmsVerificationCode is read below without a null check.
                    var signUpModel = this.BindingContext as SignUpModel;


                    //Validate page
                    var errorList = new System.Collections.Generic.List<string>();

                    if (String.IsNullOrWhiteSpace(SmsVerificationCode.Text))
                    {
                        errorList.Add(GaltaNia.Resources.Global.CodeIsRequired);
                    }
                    else
                    {
                        // Running IsValidCode first means Convert.ToInt32 below only sees text
                        // that parses to a nonzero int. The codes are compared as numbers, so
                        // "0042" matches a stored 42.
                        if (!IsValidCode(SmsVerificationCode.Text))
                        {
                            errorList.Add(GaltaNia.Resources.Global.PleaseEnterValidCode);
                        }
                        else
                        {
                            if (signUpModel.SmsVerificationCode != Convert.ToInt32(SmsVerificationCode.Text))
                                errorList.Add(GaltaNia.Resources.Global.PleaseEnterValidCode);
                        }
                    }

                    if (errorList.Count > 0)
                    {
                        await DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing,
                            String.Join(Environment.NewLine, errorList), GaltaNia.Resources.Global.Ok);

                        // Only the failure path clears the guard. On success it stays set, so taps
                        // made during the permission prompt or the navigation are ignored.
                        _IsTapped = false;

                    }
                    else
                    {

                        //Request location permissions
                        await PermissionHelper.RequestLocationPermissionAsync(this);

                        //Go to next step
                        await Wizard.NextAsync(this);
                    }
                }

            }
        }

        async void ResendButton_Clicked(object sender, EventArgs e)
        {
            // Incremented before sending, so the first tap sees 1.
            ResendTry = ResendTry + 1;

            var signUpModel = this.BindingContext as SignUpModel;
            // Sends the code already stored in the model again rather than a new one, so the value
            // the user must type does not change.
            GaltaNia.Messaging.Sms.SmsResponse smsResponse = await Registry.SmsSender().SendSms(FixNumberForSendingSms(signUpModel.MobileNumber), signUpModel.SmsVerificationCode.ToString());
            // No response at all means the SMS service could not be reached.
            if (smsResponse != null && smsResponse.IsSuccess)
            {
                // In each of the three result branches, a count of 1 gets that branch's first
                // message. A count of 2 always gets SmsOneTime under a success title, and 3 or
                // more always gets GetInTouch under an error title.
                if (ResendTry < 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleSuccess, GaltaNia.Resources.Global.SmsVeriyCode, GaltaNia.Resources.Global.Ok);
                }
                else if (ResendTry == 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleSuccess, GaltaNia.Resources.Global.SmsOneTime, GaltaNia.Resources.Global.Ok);
                }
                else if (ResendTry > 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleError, GaltaNia.Resources.Global.GetInTouch, GaltaNia.Resources.Global.Ok);
                }
            }
            else if (smsResponse != null)
            {
                if (ResendTry < 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleError, GaltaNia.Resources.Global.SmsNotRecieve, GaltaNia.Resources.Global.Ok);
                }
                else if (ResendTry == 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleSuccess, GaltaNia.Resources.Global.SmsOneTime, GaltaNia.Resources.Global.Ok);
                }
                else 
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleError, GaltaNia.Resources.Global.GetInTouch, GaltaNia.Resources.Global.Ok);
                }
            }
            else
            {
                if (ResendTry < 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleError, GaltaNia.Resources.Global.ServiceNotAvalibale, GaltaNia.Resources.Global.Ok);
                }
                else if (ResendTry == 2)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleSuccess, GaltaNia.Resources.Global.SmsOneTime, GaltaNia.Resources.Global.Ok);
                }
                else 
                {
                    await DisplayAlert(GaltaNia.Resources.Global.AlertTitleError, GaltaNia.Resources.Global.GetInTouch, GaltaNia.Resources.Global.Ok);
                }
            }
        }

        Boolean IsValidCode(String text)
        {
            int code;
            // Rejects non-numeric text, values outside the int range and zero. Text such as "-5"
            // parses to a nonzero value and is accepted.
            if (!Int32.TryParse(text, out code) || code == 0)
            {
                return false;
            }
            return true;
        }

        string FixNumberForSendingSms(string phone)
        {
            // Only the leading prefix is replaced, because StartsWith guarantees the first match
            // is at the start and the count passed is 1. For example, "00921234" becomes "+921234"
            // and "0312345" becomes "+9212345"; any other input is returned unchanged.
            if (phone.StartsWith("0092"))
            {
                string search = "0092";
                string replace = "+92";
                var regex = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(search));
                phone = regex.Replace(phone, replace, 1);
            }
            else if (phone.StartsWith("03"))
            {
                string search = "03";
                string replace = "+923";
                var regex = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(search));
                phone = regex.Replace(phone, replace, 1);
            }
            return phone;
        }
    }
}
