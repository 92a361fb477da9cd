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
            Email.Keyboard = Keyboard.Email;
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.Title = GaltaNia.Resources.Global.SignUp;
            }
		}

		protected override ProgressBar ProgressBar
		{
			get { return WizardProgressBar; }
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Returning from Step2 re-enables the Next button, since the flag is only cleared
			// after PushAsync completes.
			_IsTapped = false;
		}

		async void NextButton_Clicked (object sender, EventArgs e)
		{
            // _IsTapped guards against a second tap starting another run while awaits are pending;
            // every exit path below resets it, or the button stays dead until the page reappears.
            if (_IsTapped == false)
            {
                _IsTapped = true;
                // Trimmed values are written back to the entries so validation, the e-mail lookup
                // and saved settings all see the same text.
                FirstName.Text = FirstName.Text?.Trim();
                LastName.Text = LastName.Text?.Trim();
                Email.Text = Email.Text?.Trim();

                //validation
                Dictionary<string, bool> validationDictionary = new Dictionary<string, bool>();
                validationDictionary.Add(Resource.Get("FirstName"), ValidationFactory.CreateValidator<string>("NotEmpty").Validate(FirstName.Text));
                validationDictionary.Add(Resource.Get("LastName"), ValidationFactory.CreateValidator<string>("NotEmpty").Validate(LastName.Text));
                validationDictionary.Add(Resource.Get("Email"), ValidationFactory.CreateValidator<string>("Email").Validate(Email.Text));

                var messages = GetErrorMessages(validationDictionary);
                if (messages.Count > 0)
                {
                    await this.DisplayAlert(Resource.Get("SignInFormLabel"), string.Join("\n", messages.ToArray()), Resource.Get("Ok"));
                    _IsTapped = false;
                    return;
                }

                // add this specialChar validation for First & Last Name
                if (CheckSpecialCharachter(FirstName.Text))
                {
                    await this.DisplayAlert(Resource.Get("SignInFormLabel"), "First Name Contain Special Characters", Resource.Get("Ok"));
                    _IsTapped = false;
                    return;
                }

                if (CheckSpecialCharachter(LastName.Text))
                {
                    await this.DisplayAlert(Resource.Get("SignInFormLabel"), "Last Name Contain Special Characters", Resource.Get("Ok"));
                    _IsTapped = false;
                    return;
                }
                // end

                bool? isNewEmail = await IsNewEmail();

                // Null means the lookup failed or returned nothing; any alert was already shown by
                // IsNewEmail, so this path just re-enables the button.
                if (isNewEmail == null)
                {
                    _IsTapped = false;
                    return;
                }
                else if (((bool)isNewEmail) == false)
                {
                    await this.DisplayAlert(Resource.Get("SignInFormLabel"), Resource.Get("EmailAlreadyExistMessage"), Resource.Get("Ok"));
                    _IsTapped = false;
                    return;
                }

                SignUpModel model = new SignUpModel();
                model.FirstName = FirstName.Text;
                model.LastName = LastName.Text;
                model.Email = Email.Text;
                // Names and e-mail are kept in settings so later steps can read them.
                CrossSettings.Current.AddOrUpdateValue(AppSettingsConstants.FIRST_NAME, FirstName.Text);
                CrossSettings.Current.AddOrUpdateValue(AppSettingsConstants.LAST_NAME, LastName.Text);
                CrossSettings.Current.AddOrUpdateValue(AppSettingsConstants.EMAIL, Email.Text);

                await this.Navigation.PushAsync(new Step2());
                _IsTapped = false;
            }
		}

        /// <summary>
        /// Returns true for an unregistered e-mail, false when the user exists, null when the
        /// response is missing or unsuccessful.
        /// </summary>
        async Task<bool?> IsNewEmail()
        {
            GetValidEmailResponse response = await ApiClient.GetValidEmail(Email.Text);

            if (response != null)
            {
                if (response.IsSuccess)
                {
                    if (response.UserExists)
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
                    // Discarding the alert task lets the method return null without waiting for
                    // the user to dismiss it.
                    _ = this.DisplayAlert(Resource.Get("SignInFormLabel"), Resource.Get("NetworkErrorMessage"), Resource.Get("Ok"));
                }
            }
            // A null response reaches here without any alert, so the user gets no feedback.
            return null;
        }

        private bool CheckSpecialCharachter(string text)
        {
            // Any single listed character anywhere in the text counts as a match, e.g. "O'Brien"
            // is rejected because of the apostrophe.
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
