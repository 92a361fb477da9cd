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
        private readonly string _OldPhoneNumber = string.Empty;

        public ProfileMobileEdit(ProfileDisplayModel model)
        {
            Title = GaltaNia.Resources.Global.Edit;
            BindingContext = model;
            // The number is captured before the entry is bound, so later edits through the two-way
            // binding never change the old value sent to the server.
            _OldPhoneNumber = model.Mobile;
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

                if (Utility.CommonFunctionService.IsSendSMS())
                {
                    try
                    {
                        // The text message goes to the newly entered number, not the old one, and
                        // a send failure does not stop the flow from closing or moving on.
                        var sms = new SmsModel { FullyQualifiedPhoneNumber = FixNumberForSendingSms(MobileNumber.Text.Trim()), Message = AppDataModel.Instance.GeneralConfig.CustomerOnboardingSms };
                        await SmsService.SendSmsAsync(sms);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The page closes straight away when an email address is already on the profile or
                // email is optional; otherwise the flow moves on to asking for one.
                if (model.EMail != string.Empty || AppDataModel.Instance.GeneralConfig.OptionalEmail)
                {
                    // Listeners receive the updated model only on this path; when the email page
                    // opens instead, no update message is sent from here.
                    MessagingCenter.Send(model, Messages.ProfileMobileEdit_Updated);
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await Navigation.PushModalAsync(new ProfileEmail(model));
                }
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
        /// Returns true only when the server reports DataFound. Every other state returns false,
        /// whether or not an alert is shown.
        /// </summary>
        private async Task<bool> IsNewMobileNo()
        {
            string newNumber = MobileNumber.Text.Trim();
            // The old number comes from when the page opened, while the customer's own number and
            // company come from the shared app data.
            var response = await GetValidMobileNoCustomerService.GetvalidMobileNoCustomerAsync(new GetValidMobileNoCustomerRequest { OldMobileNo = _OldPhoneNumber, NewMobileNo = newNumber, CompanyId = AppDataModel.Instance.CompanyId, Mobile = AppDataModel.Instance.SelfCustomerMobileNumber, Version = AppDataModel.Instance.V2VersionCode });

            // States or error ids not listed here return false without any alert.
            switch (response._responseState)
            {
                case ResponseState.DataFound:

                    return true;

                case ResponseState.InputMissing:
                    switch (response.ErrorId)
                    {
                        case ErrorInputMissing.UpdateCustomerMobileNoNewMobileNoMissing:
                        case ErrorInputMissing.UpdateCustomerMobileNoOldMobileNoMissing:
                            // The alerts are not awaited, so the method returns false while the
                            // alert is still on screen.
                            Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.UserWrongMobileNo, GaltaNia.Resources.Global.Ok);
                            break;
                    }
                    break;

                case ResponseState.InputInvalid:
                    switch (response.ErrorId)
                    {
                        case ErrorInputInvalid.UpdateCustomerOldMobilenoSame:
                            Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.UserMobileNoAlreadyExist, GaltaNia.Resources.Global.Ok);
                            break;
                        case ErrorInputInvalid.UpdateCustomerMobileNoNotSame:
                            Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.UserWrongMobileNo, GaltaNia.Resources.Global.Ok);
                            break;
                    }
                    break;

                case ResponseState.NewPinError:
                    // This state shows its alert whatever error id comes back.
                    Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.NotificationReprographic, GaltaNia.Resources.Global.Ok);
                    break;

                case ResponseState.TechnicalFault:
                    switch (response.ErrorId)
                    {
                        case ErrorTechnicalFault.UpdateCustomerMobileNoFaildModileNoZero:
                            Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.OnBoardingConfigError, GaltaNia.Resources.Global.Ok);
                            break;
                        case ErrorTechnicalFault.UpdateCustomerMobileNoFaild:
                            Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.UserMobileNoAlreadyExist, GaltaNia.Resources.Global.Ok);
                            break;
                    }
                    break;

                case ResponseState.NoNetworkConnection:
                    Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.Information, GaltaNia.Resources.Message.NoNetworkConnection, GaltaNia.Resources.Global.Ok);
                    break;
            }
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
