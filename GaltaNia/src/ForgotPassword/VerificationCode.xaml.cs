/*
 * Drives the verification-code step of the password-reset wizard, checking typed digits against
 * the code stored on the bound ChangePasswordModel. Next validates the entry and advances the
 * wizard only when it matches. Resend generates a new code, stores it on the model and texts it to
 * the user name, until the retry limit sends the user back a step.
 */
using GaltaNia.Admin;
using GaltaNia.Messaging;
using GaltaNia.Messaging.Sms;
using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ForgotPassword
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VerificationCode : GaltaNia.Common.StepPageBase
	{
		/// <summary>
		/// Incremented before the limit check, so presses 1 to 3 send an SMS and the fourth or
		/// later one returns to the previous step; it is never reset on this page instance.
		/// </summary>
		int ResendTry = 0;

		protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }
		/// <summary>
		/// Blocks repeated Next taps; it is cleared on a validation failure or when the page
		/// reappears, so after a successful advance it stays set until then.
		/// </summary>
		public bool _IsTapped;

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_IsTapped = false;
		}

		public VerificationCode()
		{
			InitializeComponent();
			SmsVerificationCode.Keyboard = Keyboard.Numeric;
		}
		async void NextButton_Clicked(System.Object sender, System.EventArgs e)
		{
			if (!_IsTapped)
			{
				_IsTapped = true;

				if (this.Wizard != null)
				{
					var passwordModel = this.BindingContext as ChangePasswordModel;
					List<string> errors = new List<string>();

					// Checks stop at the first failure, so the integer comparison runs only on
					// text that parses as a nonzero int.
					if (string.IsNullOrWhiteSpace(SmsVerificationCode.Text))
						errors.Add(Global.CodeIsRequired);
					else if (!IsValidCode(SmsVerificationCode.Text))
						errors.Add(Global.PleaseEnterValidCode);
					else if (passwordModel.MobileVerificationCode != Convert.ToInt32(SmsVerificationCode.Text))
						errors.Add(Global.PleaseEnterValidCode);


					if (errors.Count > 0)
					{
						await DisplayAlert(Global.PleaseCorrectFollowing, string.Join(Environment.NewLine, errors), Global.Ok);
						_IsTapped = false;
					}
					else
					{
						await this.Wizard.NextAsync(this);
					}

				}
			}
		}

		async void ResendButton_Clicked(System.Object sender, System.EventArgs e)
		{
			ResendTry++;

			var passwordModel = this.BindingContext as ChangePasswordModel;
			if (passwordModel.UserName != null && ResendTry < 4)
			{

				byte[] randomBytes = new byte[4];
				using (var rng = RandomNumberGenerator.Create())
					rng.GetBytes(randomBytes);
				// Yields 1111 to 9998; for example, a random value of 10000 gives 10000 % 8888 =
				// 1112, so the code is 2223.
				passwordModel.MobileVerificationCode = 1111 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 8888);

				var response = await Registry.SmsSender().SendSms(passwordModel.UserName,
					"Your MobileVerificationCode  is:" + passwordModel.MobileVerificationCode);
				if (response.IsSuccess)
				{
					await DisplayAlert(Global.Message, "SMS Successfully resend to the same number", Global.Ok);
				}
				else
				{
					await DisplayAlert(Global.Message, "SMS couldn't resend to the same number", Global.Ok);
				}
			}
			else
			{
				await DisplayAlert(Global.Message, "Resend try exceeds. Sorry you can't resend sms to the same number again. Enter your valid number again", Global.Ok);
				this.Wizard.Back(this);
				await Navigation.PopAsync();
			}
		}

		/// <summary>
		/// For example, "0000" is rejected while "0042" is accepted and compares as 42.
		/// </summary>
		bool IsValidCode(string text)
		{
			int code;
			if (!int.TryParse(text, out code) || code == 0)
				return false;

			return true;
		}


	}
}
