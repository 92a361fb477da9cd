/*
 * Code-behind for the sign-in page, offering e-mail/password login, Facebook login, sign-up and
 * password recovery. Each button's Clicked handler is wired in the constructor. Both login paths
 * call the registered IAuthenticationService. On success they replace Application.Current.MainPage
 * with a NavigationPage rooted at Main. A failed Facebook sign-in opens the Facebook sign-up
 * wizard, seeded with the profile and token that Facebook returned. The _IsTapped flag is shared
 * by the sign-up handler and OnAppearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FacebookClient;
using Plugin.FacebookClient.Abstractions;
using GaltaNia.Controls;

namespace GaltaNia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Login : ContentPage
	{

		/// <summary>
		/// Blocks repeated sign-up taps from launching more than one wizard; it is set on the first
		/// tap and cleared again in OnAppearing.
		/// </summary>
		bool _IsTapped = false;

		public Login()
		{
			InitializeComponent();

			// The page hides the navigation bar even when it is pushed inside a NavigationPage.
			NavigationPage.SetHasNavigationBar(this, false);

			SignupButton.Clicked += SignupButton_Clicked;
			LoginButton.Clicked += LoginButton_Clicked;
			LoginFacebook.Clicked += LoginFacebook_Clicked;
			FogotPasswordButton.Clicked+=FogotPasswordButton_Clicked;
		}

		void SignupButton_Clicked(object sender, EventArgs e)
		{
			if (!_IsTapped)
			{
				_IsTapped = true;
				AccountSignup.SignUpWizard wizard = new AccountSignup.SignUpWizard(Navigation);
				wizard.Launch(true);
			}
		}

		/// <summary>
		/// Assigns localized text from the Global resources to the page's label, buttons and entry
		/// placeholders.
		/// </summary>
		void RefreshLanguage()
		{
			SignIn.Text = GaltaNia.Resources.Global.SignIn;

			SignupButton.Text = GaltaNia.Resources.Global.SignUp;
			LoginButton.Text = GaltaNia.Resources.Global.LoginEnter;

			LoginFacebook.Text = GaltaNia.Resources.Global.LoginWithFacebook;

			EmailEntry.Placeholder = GaltaNia.Resources.Global.Email;
			PasswordEntry.Placeholder = GaltaNia.Resources.Global.Password;

			Or.Text = GaltaNia.Resources.Global.Or;
			FogotPasswordButton.Text = GaltaNia.Resources.Global.ForgotPassword;
		}



		protected override void OnAppearing()
		{
			base.OnAppearing();
            // Clearing the flag here lets the sign-up button work again once the user comes back
            // to this page from the wizard.
            _IsTapped = false;
        }



        private async void LoginFacebook_Clicked(object sender, EventArgs e)
        {
            await LoginAsync();
        }

        //facebook implementation
        public async Task LoginAsync()
        {
            GaltaNia.Models.FacebookProfile facebookProfile = null;

            // Logging out first clears any earlier Facebook session, so the IsLoggedIn check below
            // normally passes and the user is asked to sign in every time.
            CrossFacebookClient.Current.Logout();

            if (!CrossFacebookClient.Current.IsLoggedIn)
            {
                var accessProfile = new string[] { "email" };
                var response = await CrossFacebookClient.Current.LoginAsync(accessProfile);
                // Only a Completed response goes on; any other status ends the method without a
                // message.
                if (response.Status == FacebookActionStatus.Completed)
                {
                    this.ShowLoading(GaltaNia.Resources.Global.LoadingAlertMessage);

                    // The token is kept so it can be handed to the Facebook sign-up wizard if the
                    // app account turns out to be incomplete.
                    var accessToken = CrossFacebookClient.Current.ActiveToken;

                    //get the profile information of user
                    await CrossFacebookClient.Current.RequestUserDataAsync(new string[] { "email", "first_name", "last_name" },
                            null).ContinueWith(x =>
                            {
                                //hide loader dialog while processing on the facebook profile
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {
                                    // The continuation may run off the UI thread, so hiding the
                                    // loader is posted to the main thread.
                                    this.HideLoading();
                                });


                                // The status is checked before Result is read. A faulted or
                                // cancelled request therefore leaves facebookProfile null, and the
                                // login below gets a null e-mail.
                                if (x.Status == TaskStatus.RanToCompletion && x.IsCompleted && x.Result.Data != null)
                                {
                                    facebookProfile = JsonSerializer.DeserializeObjectSafe<GaltaNia.Models.FacebookProfile>(x.Result.Data);
                                }
                            });

                    // The continuation above is awaited, so facebookProfile is already set, or
                    // left null, before this block reads it.
                    try
                    {
                        this.ShowLoading(GaltaNia.Resources.Global.LoadingAlertMessage);

                        GaltaNia.Identity.SignInStatus status;

                        // A Facebook account signs in with its e-mail and no password.
                        status = await Registry.Get<GaltaNia.Identity.IAuthenticationService>().LoginAsync(facebookProfile?.Email, string.Empty, "facebook");
                        this.HideLoading();

                        // Replacing MainPage drops the login page from the stack, so back
                        // navigation cannot return to it.
                        if (status == GaltaNia.Identity.SignInStatus.Success)
                        {

                            GaltaNia.Identity.IAuthenticationService auth = Registry.Get<GaltaNia.Identity.IAuthenticationService>();

                            Application.Current.MainPage = new NavigationPage(new Main());

                        }
                        else
                        {
                            // Every non-success status is treated as an incomplete profile. The
                            // null-conditional accesses let the wizard open with empty fields when
                            // no profile was read.
                            await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.ProfileNotCondpletedErrorMessage, GaltaNia.Resources.Global.Ok);
                            // The profile is completed in the Facebook sign-up wizard, which
                            // starts from what Facebook gave.
                            new AccountSignup.Facebook.FacebookSignUpWizard(Navigation, new SignUpModel { FirstName = facebookProfile?.FirstName, LastName = facebookProfile?.LastName, Email = facebookProfile?.Email, AccessToken = accessToken }).Launch(true);
                        }
                    }
                    catch (System.Exception ex)
                    {


                        this.HideLoading();
                        DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.ErrorException + ex.Message, GaltaNia.Resources.Global.Ok);
                    }

                    // This hides the loader after either outcome, including the wizard branch.
                    this.HideLoading();
                }
            }
        }


        /// <summary>
        /// check the existing and new image url is different or not
        /// </summary>
        /// <param name="url">string</param>
        /// <returns>bool</returns>
        private bool ShouldUpdatePic(string url)
        {
            // The part of the URL from "&ext" onward is dropped before comparing, so only the
            // leading part must match. For example, "a?b=1&ext=9" becomes "a?b=1". url must not be
            // null, since IndexOf is called on it.
            string split = "&ext";
            int index = url.IndexOf(split);
            string urlToCompare = index < 0
                                          ? url
                                          : url.Remove(index);
            // Returns true when no picture is stored or the stored picture does not contain the
            // trimmed URL. It returns false only when the stored value contains it.
            if (!string.IsNullOrEmpty(GaltaNia.Identity.LoggedInUser.ProfilePicture))
            {
                if (GaltaNia.Identity.LoggedInUser.ProfilePicture.Contains(urlToCompare))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// upload and update user profile image
        /// </summary>
        /// <param name="image">string</param>
        private static async System.Threading.Tasks.Task UpdateProfileImage(string image)
        {
            //service call to upload profile image
            await Registry.Get<IUserProfileService>().UploadUserPicture(image);

            //get the user details from db context
            var dbContext = Registry.DbContext();

            // The local user row is matched by the logged-in UserName. If no row is found, neither
            // the database nor LoggedInUser is changed, even though the upload has already run.
            var user = dbContext.Select<GaltaNia.Identity.User>(c => c.UserName == GaltaNia.Identity.LoggedInUser.UserName).FirstOrDefault();
            if (user != null)
            {

                // update the profile image in context
                user.ProfilePicture = image;
                dbContext.Update(user);

                // Updating the in-memory user keeps it in step with the database row just written.
                GaltaNia.Identity.LoggedInUser.ProfilePicture = image;
            }
        }


        private async void LoginButton_Clicked(object sender, EventArgs e)
		{
			try
			{

				this.ShowLoading(GaltaNia.Resources.Global.LoadingAlertMessage);

				GaltaNia.Identity.SignInStatus status;

				// The e-mail and password come straight from the entries, and an empty provider
				// string marks a plain login as opposed to "facebook".
				status = await Registry.Get<GaltaNia.Identity.IAuthenticationService>().LoginAsync(EmailEntry.Text, PasswordEntry.Text, string.Empty);

				// The loader is hidden before the alert or the page switch, so it does not stay
				// over them.
				this.HideLoading();

				if (status == GaltaNia.Identity.SignInStatus.Success)
				{

					GaltaNia.Identity.IAuthenticationService auth = Registry.Get<GaltaNia.Identity.IAuthenticationService>();

					Application.Current.MainPage = new NavigationPage(new Main());


				}
				else
				{

                    if (GaltaNia.Resources.Language.IsUrdu())
                        await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.InvalidLogin + " " + GaltaNia.Resources.Global.SignUpNowLabel, GaltaNia.Resources.Global.Ok);
                    else
                        await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.InvalidLogin + " " + GaltaNia.Resources.Global.SignUpNowLabel, GaltaNia.Resources.Global.Ok);
				}
			}
			catch (System.Exception ex)
			{
				this.HideLoading();
				// Any exception from the service is shown to the user with its message appended to
				// the localized error text.
				DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.ErrorException + " " + ex.Message, GaltaNia.Resources.Global.Ok);
			}
		}

		void FogotPasswordButton_Clicked(object sender, EventArgs e)
		{
			// The wizard is given this page's Navigation so it can push its own pages.
			ForgotPassword.ForgotPasswordWizard wizard = new ForgotPassword.ForgotPasswordWizard(Navigation);
			wizard.Launch(true);
		}

	}
}
