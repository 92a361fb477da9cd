/*
 * Final step of a password-reset wizard: it checks that both entries match and that the password
 * has a letter and a digit, checks connectivity, writes the password into the page's bound model
 * and sends it through the admin service. On success it pops to the root page and finishes the
 * wizard; on a false result or an error it shows an alert. A tap flag ignores repeated Save taps
 * while a request runs and is cleared again when the page appears.
 */
using GaltaNia.Admin;
using GaltaNia.Common;
using GaltaNia.Resources;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace GaltaNia.ForgotPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewPassword : StepPageBase
    {
        /// <summary>
        /// While true, Save taps return at once; it is cleared on the offline exit, in finally and
        /// in OnAppearing.
        /// </summary>
        public bool _IsTapped;

        protected override ProgressBar ProgressBar => WizardProgressBar;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing here lets Save work again when the user comes back to this page.
            _IsTapped = false;
        }

        public NewPassword()
        {
            InitializeComponent();
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {

            if (_IsTapped) return;

            if (txtPassword.Text != txtConfirmPassword.Text)
            {
                await this.DisplayAlert(Global.Alert, Global.PasswordAndConfirmPasswordMustBeSame, Global.Ok);
                return;
            }

            if (!CheckPasswordComplexity(txtPassword.Text))
            {
                await this.DisplayAlert(Global.Alert, Global.PleaseCorrectFollowing + ": " + Global.Password, Global.Ok);
                return;
            }
            // Set only after both local checks pass, so a failed check leaves Save usable.
            _IsTapped = true;
            this.txtPassword.Unfocus();

            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert(Global.Alert, Global.PleaseCheckYourInternetConnection, Global.Ok);
                _IsTapped = false;
                return;
            }

            UserDialogs.Instance.ShowLoading(Global.Loading);
            // The wizard's model already holds the account's number and the SMS code.
            var user = (ChangePasswordModel)BindingContext;
            user.Password = txtPassword.Text;
            // Both model fields take the first box's text, which the earlier check showed equals
            // the confirm box.
            user.ConfirmPassword = txtPassword.Text;

            try
            {
                if (await Registry.Get<IAdminService>().ChangePassword(user))
                {
                    // Closing the wizard returns to the sign-in page it was opened from.
                    await this.Navigation.PopToRootAsync();
                    await Wizard.FinishAsync(this);
                }
                else
                {
                    await this.DisplayAlert(Global.Alert, Global.ErrorTryAgain, Global.Ok);
                }
                // The catch blocks skip this line, so each hides the loading dialog itself.
                UserDialogs.Instance.HideLoading();
            }
            catch (TaskCanceledException t)
            {
                // A cancelled request just hides the loader and shows no alert.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await this.DisplayAlert(Global.Alert, Global.ThereIsAProblemWithServerPleaseTryAgainLater, Global.Ok);
            }
            finally
            {
                _IsTapped = false;
            }



        }

        private bool CheckPasswordComplexity(string password)
        {
            if (string.IsNullOrEmpty(password)) return false;

            // For example "abc123" passes and "abcdef" fails; char.IsNumber also accepts non-ASCII
            // numeric characters.
            bool hasLetter = password.Any(char.IsLetter);
            bool hasDigit = password.Any(char.IsNumber);
            return hasLetter && hasDigit;

        }


    }
}
