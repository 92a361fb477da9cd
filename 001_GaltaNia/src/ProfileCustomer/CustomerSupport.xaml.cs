using Plugin.Messaging;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.ProfileCustomer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerSupport : ContentView
    {
        public CustomerSupport()
        {
            InitializeComponent();
        }

        async void SendButton_Clicked(object sender, EventArgs e)
        {
            // Only null or empty text is rejected, so whitespace-only text is still sent. Empty
            // text gets the same alert as a failed send.
            if (string.IsNullOrEmpty(MessageEditor.Text) == false)
            {
                // A user flagged IsLogin must exist, because the message is filed under that
                // user's Id.
                var loggedInUser = (await LocalService.LoadUsers()).FirstOrDefault(u => u.IsLogin);
                var results = await CommonService.Upsert(new Message 
                { 
                    IsActive = true,
                    IsSent = SentType.User,
                    Note = MessageEditor.Text,
                    ToId = ToType.Admin,
                    TypeId = MessageType.CustomerSupport,                   
                    UserId = loggedInUser.Id
                });
                if (results != null && results.Status == true)
                {
                    // The editor is cleared only on success, so the typed text stays for a retry.
                    MessageEditor.Text = string.Empty;
                    await DataPublisher.CreateNotification(await CommonService.ReadById(results.Id));
                    var displayResult = await Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.RequestSuccessfullySent
                        , GaltaNia.Resources.Global.YourRequestSuccessfullySentOurCustomerSupportWillGetBackToYouSoon
                        , GaltaNia.Resources.Global.Ok, GaltaNia.Resources.Global.GoBackToShopping);
                    // DisplayAlert returns true for the accept button (Ok) and false for the
                    // cancel button (GoBackToShopping), so false means the customer chose to go
                    // back to shopping.
                    if(displayResult == false)
                    {
                        MessagingCenter.Send("", MessangerMessage.GoToFirstPage);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.OperationFailed
                        , GaltaNia.Resources.Global.YourRequestCannotBeSent, GaltaNia.Resources.Global.TryAgain);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.OperationFailed
                    , GaltaNia.Resources.Global.YourRequestCannotBeSent, GaltaNia.Resources.Global.TryAgain);
            }
        }

        void CallUs_Tapped(object sender, EventArgs e)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            if (phoneDialer.CanMakePhoneCall)
            {
                // These are the digits of the number shown in the XAML, without hyphens, so change
                // both together.
                phoneDialer.MakePhoneCall("03001234567");
            }
            else
            {
                App.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.InvalidAction
                    , GaltaNia.Resources.Global.YouCannotCallThereIsProblemWithDevice
                    , GaltaNia.Resources.Global.Ok);
            }
        }
    }
}
