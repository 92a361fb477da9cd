/*
 * First page of the sign-up wizard: it collects a first name, last name and e-mail, trims them,
 * and checks them in stages before the wizard moves on. Stages run in order and stop at the first
 * failure: required fields and e-mail format, then forbidden characters in each name, then a
 * server check that the e-mail is not yet registered. Values that pass are copied onto the
 * SignUpModel in BindingContext. _IsTapped blocks repeat taps while awaits are pending, and every
 * exit path clears it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;

using GaltaNia.Common;
using GaltaNia.Data;
using Plugin.Messaging;
using GaltaNia.Resources;

namespace GaltaNia.AccountSignup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Step1 : StepPageBase
	{
		public bool _IsTapped = false;

		public Step1 ()
		{
			InitializeComponent();
            // The e-mail entry gets the e-mail keyboard layout.
            Email.Keyboard = Keyboard.Email;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The page title is set in code only on iOS.
                this.Title = GaltaNia.Resources.Global.SignUp;
            }
		}

		protected override ProgressBar ProgressBar
		{
			// Hands the base class this page's own progress bar.
			get { return WizardProgressBar; }
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Returning from the next step re-enables the Next button, since the flag is only
			// cleared after NextAsync completes.
			_IsTapped = false;
		}

		async void NextButton_Clicked (object sender, EventArgs e)
		{
            // Taps that arrive while an earlier tap is still awaiting are ignored.
            if (_IsTapped == false)
            {
                _IsTapped = true;
                // Trimmed text is written back to the entries, so later checks and the model see
                // the same value; ?. leaves a null Text as null.
                FirstName.Text = FirstName.Text?.Trim();
                LastName.Text = LastName.Text?.Trim();
                Email.Text = Email.Text?.Trim();

                //validation
                Dictionary<string, bool> validationDictionary = new Dictionary<string, bool>();
                validationDictionary.Add(Global.FirstName, !string.IsNullOrWhiteSpace(FirstName.Text));
                validationDictionary.Add(Global.LastName, !string.IsNullOrWhiteSpace(LastName.Text));
                // The 250 ms limit bounds the match time; a match that runs longer throws
                // RegexMatchTimeoutException instead of returning false.
                validationDictionary.Add(Global.Email, !string.IsNullOrEmpty(Email.Text) && Regex.IsMatch(Email.Text, Signup.emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)));

                // Example: a blank first name and an invalid e-mail give two entries, which the
                // alert shows on two lines.
                var messages = GetErrorMessages(validationDictionary);
                if (messages.Count > 0)
                {
                    await this.DisplayAlert(Global.PleaseCorrectFollowing, string.Join("\n", messages.ToArray()), Global.Ok);
                    _IsTapped = false;
                    return;
                }

                // add this specialChar validation for First & Last Name
                if (CheckSpecialCharachter(FirstName.Text))
                {
                    // FirstName.Text cannot be null here, because the blank check above has
                    // already passed.
                    await this.DisplayAlert(Global.PleaseCorrectFollowing, "First Name Contain Special Characters", Global.Ok);
                    _IsTapped = false;
                    return;
                }

                if (CheckSpecialCharachter(LastName.Text))
                {
                    await this.DisplayAlert(Global.PleaseCorrectFollowing, "Last Name Contain Special Characters", Global.Ok);
                    _IsTapped = false;
                    return;
                }
                // end

                bool? isNewEmail = await IsNewEmail();

                // Null means the lookup gave no usable answer; when the service reported errors,
                // IsNewEmail has already shown an alert.
                if (isNewEmail == null)
                {
                    _IsTapped = false;
                    return;
                }
                else if (((bool)isNewEmail) == false)
                {
                    await this.DisplayAlert(Global.PleaseCorrectFollowing, Global.UserEmailIsAlreadyExits, Global.Ok);
                    _IsTapped = false;
                    return;
                }

                // Names and e-mail are kept on the wizard's model so later steps can read them.
                SignUpModel model = (SignUpModel)BindingContext;
                model.FirstName = FirstName.Text;
                model.LastName = LastName.Text;
                model.Email = Email.Text;

                // The flag is cleared only after NextAsync returns.
                await Wizard.NextAsync(this);
                _IsTapped = false;
            }
		}

        async Task<bool?> IsNewEmail()
        {
            // The service comes from Registry and checks the trimmed e-mail.
            GetValidEmailResponse response = await Registry.Get<GaltaNia.Customer.ICustomerService>().GetValidEmailAsync(Email.Text);

            if (response != null)
            {
                if (!response.Errors.Any())
                {
                    // The e-mail is well-formed here, so the server finds it invalid only when it is
                    // already registered.
                    if (!response.IsValid)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // The alert is not awaited, so null returns while it is still on screen.
                    _ = this.DisplayAlert(Global.PleaseCorrectFollowing, Global.NoNetworkErrorMessage, Global.Ok);
                }
            }
            // A null response also ends here, without any alert.
            return null;
        }

        /// <summary>
        /// The names of the fields whose check failed, in the order they were added.
        /// </summary>
        List<string> GetErrorMessages(Dictionary<string, bool> validationDictionary)
        {
            return validationDictionary.Where(c => !c.Value).Select(c => c.Key).ToList();
        }

        private bool CheckSpecialCharachter(string text)
        {
            // A single character from the set is enough: "O'Brien" matches because of the
            // apostrophe, while "Anne-Marie" passes because the hyphen is not in the set.
            string pattern = @"[!@%~?:#$%^&*()']";
            if (Regex.IsMatch(text, pattern))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
	}
}
