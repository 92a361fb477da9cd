using GaltaNia.Common;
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
        public bool _IsTapped;

        protected override ProgressBar ProgressBar => WizardProgressBar;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsTapped = false;
        }

        public NewPassword()
        {
            InitializeComponent();
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {

            // Guards against repeat taps while a request is in flight. The flag is cleared on
            // every appearance and in the finally block.
            if (_IsTapped) return;

            if (txtPassword.Text != txtConfirmPassword.Text)
            {
                await this.DisplayAlert(AppMessage.NoticeConfirmation, AppMessage.PasswordDoNotMatch, AppMessage.MsgOK);
                return;
            }

            if (!CheckPasswordComplexity(txtPassword.Text))
            {
                await this.DisplayAlert(AppMessage.NoticeConfirmation, AppMessage.InvalidPassword, AppMessage.MsgOK);
                return;
            }
            // Set only after the local checks pass, so a mismatch or weak password leaves the
            // button usable.
            _IsTapped = true;
            this.txtPassword.Unfocus();

            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert(AppMessage.NoticeConfirmation, AppMessage.LostInternetConnection, AppMessage.MsgOK);
                // This early return happens before the try, so the finally block never clears the
                // flag on this path.
                _IsTapped = false;
                return;
            }

            UserDialogs.Instance.ShowLoading(AppMessage.Processing);
            if (AppSettings.User == null)
            {
                AppSettings.User = AppSettings.TempUser;
            }
            AppSettings.User.Password = txtPassword.Text;
            // Both fields come from txtPassword, which is equal to the confirm field by this
            // point.
            AppSettings.User.ConfirmPassword = txtPassword.Text;

            try
            {
                Common.Common._Response = await ApiService.UpdatePasswordAsync(AppSettings.User.GUID, AppSettings.User.Password, AppSettings.User.ConfirmPassword, AppSettings.User.HashValue);
                if (Common.Common._Response.ResponseCode == 0)
                {
                    AppSettings.User = null;
                    await Common.Common._SelectedProductCategories.CloneCategoryDefaultList();
                    AppSettings.Categories = Common.Common._SelectedProductCategories;
                    await AppSettings.WriteAppSettings(AppConstant.CategoryJsonFileName);

                    await this.Navigation.PopToRootAsync();
                    MessagingCenter.Send(Application.Current, AppConstant.GoToStart);
                }
                else
                {
                    await this.DisplayAlert(AppMessage.NoticeConfirmation, Common.Common._Response.ResponseMessage, AppMessage.MsgOK);
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (TaskCanceledException t)
            {
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await this.DisplayAlert(AppMessage.NoticeConfirmation, AppMessage.ServerOccurredError, AppMessage.MsgOK);
            }
            finally
            {
                _IsTapped = false;
            }



        }

        private bool CheckPasswordComplexity(string password)
        {
            // Null or empty input fails. Two empty fields pass the match check above and are
            // stopped here.
            if (string.IsNullOrEmpty(password)) return false;

            bool hasLetter = password.Any(char.IsLetter);
            // char.IsNumber accepts any Unicode numeric character, not only 0-9.
            bool hasDigit = password.Any(char.IsNumber);
            return hasLetter && hasDigit;

        }


    }
}
