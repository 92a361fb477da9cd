/*
 * Lets a customer send a support message or start a phone call from this view. Sending passes the
 * editor text to the customer service taken from Registry, clears the editor on success and then
 * shows an alert. Empty text, a null result or a failed result all show the same failure alert.
 * Calling goes through the device phone dialer.
 */
using GaltaNia.Customer;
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
            // Null or empty text never reaches the server.
            if (string.IsNullOrEmpty(MessageEditor.Text) == false)
            {
                // The server files the message under the signed-in customer, for customer
                // support to answer.
                var results = await Registry.Get<ICustomerService>().IssueSubmission(new IssueSubmissionModel
                {
                    Name = "CustomerSupport",
                    Description = MessageEditor.Text
                });
                // A null result counts as a failure, the same as IsSuccess being false.
                if (results != null && results.IsSuccess == true)
                {
                    // The editor is cleared before the alert, so tapping Send again finds empty
                    // text and shows the failure alert instead of sending the message twice.
                    MessageEditor.Text = string.Empty;
                    var displayResult = await Application.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.RequestSuccessfullySent
                        , GaltaNia.Resources.Global.YourRequestSuccessfullySentOurCustomerSupportWillGetBackToYouSoon
                        , GaltaNia.Resources.Global.Ok, GaltaNia.Resources.Global.GoBackToShopping);
                    // DisplayAlert returns true for the accept button (Ok) and false for the
                    // cancel button (GoBackToShopping), so false means the customer chose to go
                    // back to shopping: the first tab of the tabbed page that holds this view.
                    if(displayResult == false)
                    {
                        // Walks up the Parent chain from this view until it meets a TabbedPage or
                        // runs out of parents; if no tabbed page holds the view, the tab stays
                        // unchanged.
                        Element page = this;
                        while (page != null && !(page is TabbedPage))
                            page = page.Parent;
                        if (page is TabbedPage main)
                            main.CurrentPage = main.Children.First();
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
            // The dialer is only used when the device reports it can place calls.
            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall("03001234567");
            }
            else
            {
                // The alert is not awaited, so the handler returns while it is still shown.
                App.Current.MainPage.DisplayAlert(GaltaNia.Resources.Global.InvalidAction
                    , GaltaNia.Resources.Global.YouCannotCallThereIsProblemWithDevice
                    , GaltaNia.Resources.Global.Ok);
            }
        }
    }
}
