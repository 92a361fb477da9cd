using System;
using System.Text.RegularExpressions;
using GaltaNia.Identity;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileMobileNumberValidation : ContentPage
    {
        int ResendTry;

        public bool IsSaved { get; set; }

        public ProfileMobileNumberValidation(ProfileDisplayModel model)
        {
            BindingContext = model;
            InitializeComponent();
            ToolbarItems.Add(new ToolbarItem(Global.Cancel, "cancel.png", CancelClicked, ToolbarItemOrder.Default));
            IsSaved = false;
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {

            if (!IsValidCode(SmsVerificationCode.Text) ){
                await DisplayAlert(AppResources.Alert, Validations.EmptyCode, AppResources.button_OK);
            }
            else{
                IUserProfileService userService = App.ServiceLayerDependencies.Container.Resolve<IUserProfileService>();

                if(userService != null)
                {
                    User user = new User()
                    {
                        Email = ((ProfileDisplayModel)BindingContext).Email
                    };

                    var exists = await userService.CheckIfEmailOrPhoneExist(user);
                    if (exists)
                    {
                        await DisplayAlert(AppResources.Alert, Customer.PatientExists, AppResources.button_OK);
                        await Navigation.PopModalAsync();
                    }else
                    {
                        var ok = await DisplayAlert(Global.Alert, Customer.EnteredCodeNotAnyMore, Global.ok, Global.Cancel);

                        if (ok)
                        {
                            IsSaved = true;
                            await Navigation.PopModalAsync();
                        }
                    }
                }
            }

        }


        async void ResendButton_Clicked(object sender, EventArgs e)
        {
            if (ResendTry < 1)
            {
                var result = await App.MessagingService.SendSms(FixNumberForSendingSms(((ProfileDisplayModel)BindingContext).MobilePhone));
                if (!result.Response)
                {
                    ResendTry++;
                    await DisplayAlert(AppResources.Alert, ErrorLog.MessageSendError, AppResources.button_OK);
                }
                else
                {
                    await DisplayAlert(AppResources.Alert, Customer.SmsCodeSentMessage, AppResources.button_OK);
                }
            }
            else
            {
                await DisplayAlert(AppResources.Alert, Customer.SmsSendingLimitExceeded, AppResources.button_OK);
            }
        }
        public async void CancelClicked()
        {
            await this.Navigation.PopModalAsync();
        }

        bool IsValidCode(string text)
        {
            int code;
            if(!int.TryParse(text, out code) || code == 0)
            {
                return false;
            }
            return true;
        }
        string FixNumberForSendingSms(string phone)
        {
            if (phone.StartsWith("0092"))
            {
                return new Regex(Regex.Escape("0092")).Replace(phone, "+92", 1);
            }
            if (phone.StartsWith("03"))
            {
                return new Regex(Regex.Escape("03")).Replace(phone, "+923", 1);
            }
            return phone;
        }
    }
}
