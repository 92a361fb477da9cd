/*
 * Modal page where the logged-in user changes their password. Save sends the user name and both
 * typed fields to the admin service from Registry. A true result closes the page the same way as
 * the Cancel toolbar item; a false result shows an error alert.
 */
using System;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Resources;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        readonly ProfileDisplayModel _Model;

        public ChangePassword(ProfileDisplayModel model)
        {
            _Model = model;

            InitializeComponent();

            // The Cancel toolbar item and a successful save both end in CancelClicked.
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked));
        }

        public async void CancelClicked()
        {
            await Navigation.PopModalAsync();

            // Sent only after the modal pop finishes, under the "ChangePassword" key, for any
            // subscriber to react.
            MessagingCenter.Send(this, "ChangePassword");
        }

        /// <summary>
        /// The server checks the new password and its confirmation; on success the page closes as
        /// Cancel does.
        /// </summary>
        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            var model = new Admin.ChangePasswordModel { UserName = Identity.LoggedInUser.UserName, Password = Password.Text, ConfirmPassword = ConfirmPassword.Text };
            if (await Registry.Get<Admin.IAdminService>().ChangePassword(model))
            {
                CancelClicked();
            }
            else
            {
                await DisplayAlert(Global.Error, Global.ErrorSavingData, Global.Ok);
            }
        }

        bool CheckPasswordComplexity(string password)
        {
            // Returns true only if the password has at least one letter and one numeric character.
            // For example, "abc1" passes, while "abcd" and "1234" fail.
            bool isLetter = password.Any(char.IsLetter);

            bool hasNumber = password.Any(char.IsNumber);

            return isLetter && hasNumber;
        }
    }
}
