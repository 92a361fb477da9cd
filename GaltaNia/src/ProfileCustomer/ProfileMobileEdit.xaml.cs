using GaltaNia.Messaging.Sms;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileMobileEdit : ContentPage
    {
        public ProfileMobileEdit(ProfileDisplayModel model)
        {
            Title = GaltaNia.Resources.Global.Edit;
            BindingContext = model;
            InitializeComponent();

            var cancelButton = new ToolbarItem
            {
                Text = GaltaNia.Resources.Global.Cancel,
                Icon = "cancel.png",
                Order = ToolbarItemOrder.Default,
                Priority = 0,
            };
            cancelButton.Clicked += (object sender, EventArgs e) => CancelClicked(); ;

            ToolbarItems.Add(cancelButton);

        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            // The model is updated, and the text message sent, only after the server has accepted
            // the new number.
            if (await IsNewMobileNo())
            {
                var model = (ProfileDisplayModel)BindingContext;
                model.Mobile = MobileNumber.Text.Trim();

                try
                {
                    // The code goes to the newly entered number, not the old one, and a send
                    // failure does not stop the flow from moving on; the next page can resend it.
                    model.SmsVerificationCode = new Random().Next(1000, 10000);
                    await Registry.SmsSender().SendSms(FixNumberForSendingSms(MobileNumber.Text.Trim()), GaltaNia.Resources.Global.SmsSubject + ": " + model.SmsVerificationCode);
                }
                catch (Exception)
                {
                }
                // The new number is saved there, once the code sent to it has been entered.
                await Navigation.PushAsync(new ProfileMobileNumberValidation(model));
            }
        }

        public async void CancelClicked()
        {
            // Cancelling sends this page under a different message key than the update, so
            // listeners can tell the two apart.
            MessagingCenter.Send(this, "ProfileMobileEdit");
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Returns true only when the server reports the number valid and not yet taken; otherwise
        /// an alert is shown.
        /// </summary>
        private async Task<bool> IsNewMobileNo()
        {
            string newNumber = MobileNumber.Text.Trim();
            var response = await Registry.Get<IMobileService>().GetValidMobileNoAsync(newNumber);

            if (response.IsValid)
            {
                return true;
            }
            // The alert is not awaited, so the method returns false while the alert is still on
            // screen.
            Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Global.PleaseChangeYourMobileNumber, GaltaNia.Resources.Global.Ok);
            return false;
        }

        /// <summary>
        /// Numbers with neither prefix are returned unchanged, including ones that already start
        /// with "+".
        /// </summary>
        private string FixNumberForSendingSms(string phone)
        {
            if (phone.StartsWith("0092"))
            {
                string searchPattern = Regex.Escape("0092");
                var regex = new Regex(searchPattern);
                // Only the first "0092" is replaced, so "00923001234567" becomes "+923001234567".
                return regex.Replace(phone, "+92", 1);
            }
            else if (phone.StartsWith("03"))
            {
                string searchPattern = Regex.Escape("03");
                var regex = new Regex(searchPattern);
                // Only the first "03" is replaced, so "03001234567" becomes "+923001234567"; later
                // "03" digits stay as they are.
                return regex.Replace(phone, "+923", 1);
            }
            else
            {
                return phone;
            }

        }
    }
}
