/*
 * Lets a customer act on a pro's estimate for a lead: confirm and hire the pro, open the pro's
 * profile, call them, or text them. The constructor stores the phone number and ids and wires one
 * handler to each of the four buttons. The hire and profile handlers first check for a signed-in
 * user and send the customer to the login page if there is none. The call and SMS handlers check
 * what the device can do before using the phone number.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GaltaNia.Api;
using GaltaNia.Leads;
using GaltaNia.Resources;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstimateActionsView : ContentView
    {
           /// <summary>
           /// Read by both the call and SMS handlers; a null or empty value shows an info alert
           /// instead of dialing or texting.
           /// </summary>
           public string PhoneNumber { get; set; }
        /// <summary>
        /// Passed to the hire service and to the profile page, while the sub-program id is used
        /// only for the profile page.
        /// </summary>
        public Guid _EmployeeId { get; set; }
        public Guid _SubprogramId { get; set; }

        public Guid _LeadId { get; set; }

           /// <summary>
           /// Handlers read the properties when a button is clicked, so a value set after
           /// construction is the one used on later clicks.
           /// </summary>
           public EstimateActionsView(string Phone, Guid EmployeeId, Guid SubprogramId, Guid LeadId)
        {
            InitializeComponent();
               _EmployeeId = EmployeeId;
               _SubprogramId = SubprogramId;
               PhoneNumber = Phone;
            
            _LeadId = LeadId;
  
            CallButton.Clicked += CallButton_Clicked;
            SMSButton.Clicked += Sms_Clicked;
            ViewProfileButton.Clicked += ViewProfileButton_Clicked;
            HireButton.Clicked += HireButton_Clicked;
        }

        private async void HireButton_Clicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true only for the Ok button, so Cancel leaves the lead
            // untouched.
            if (await Application.Current.MainPage.DisplayAlert(Global.ConfirmAction,Global.TheyWillReceiveNotificationThatYouHaveSelectedThem, Global.Ok,Global.Cancel))
            {


                    // A null user counts as not signed in: the login page is pushed and no hire
                    // request is sent.
                    var c = await Registry.Get<IUserProfileService>().GetUser();
                            if (c == null)
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(new GaltaNia.Login());
                        
                        
                                    return;
                        
                                   
                                }

                    // The pro is hired on the lead through this estimate.
                    var response = Registry.Get<ILeadService>().HireCrewThrowEstimate(_EmployeeId, _LeadId);
                    var isSuccess = false;
                    var error = "";
                    // The continuation runs whether the task succeeded, faulted or was cancelled.
                    // Only a completed result with an empty Errors list sets isSuccess; a faulted
                    // task or a result with, say, two errors leaves it false and leads to the
                    // failure alert.
                    await response.ContinueWith((x) =>
                    {
                        if (x.Status == TaskStatus.RanToCompletion && x.IsCompleted)
                        {
                            if (!x.Result.Errors.Any())
                            {
                                isSuccess = true;
                            }
                            else
                                foreach (var err in x.Result.Errors)
                                {
                                    error = err;
                                }
                        }
                    } 
                    );

                    // On success the hire is announced and the page is popped, returning the
                    // customer to the previous screen.
                    if(isSuccess)
                    {
                    // Subscribers must listen with EstimateActionsView as the sender type and the
                    // exact "CrewHired" message name, since no payload is sent.
                    MessagingCenter.Send(this, "CrewHired");
                    await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(Global.ConnectionFailure, Global.CannotTrackErrorOfHire, Global.Ok);
                    }


            }
        }

        private async void ViewProfileButton_Clicked(object sender, EventArgs e)
        {

            // Same sign-in gate as the hire handler; the profile page is pushed only for a
            // signed-in user.
            var c = await Registry.Get<IUserProfileService>().GetUser();
            if (c == null)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new GaltaNia.Login());


                return;

               
            }

            // The profile page loads the pro by id and sub-program itself.
            await Application.Current.MainPage.Navigation.PushAsync(new CrewDetail(_EmployeeId, _SubprogramId, true));

        }
        /// <summary>
        /// Device capability is checked before the number, so a device that cannot call shows the
        /// device alert even when no number is set.
        /// </summary>
        public void CallButton_Clicked(object sender, EventArgs args)
        {
            IPhoneCallTask phoneDialer = CrossMessaging.Current.PhoneDialer;
            if (phoneDialer.CanMakePhoneCall)
            {
                if (!string.IsNullOrEmpty(PhoneNumber)) phoneDialer.MakePhoneCall(PhoneNumber);
                else Application.Current.MainPage.DisplayAlert(Global.Info, Global.PhoneNumberIsNotAvailable, Global.Ok);
            }
            else
                Application.Current.MainPage.DisplayAlert(Global.InvalidAction,
                    Global.YouCannotCallThereIsProblemWithDevice, Global.Ok);
        }

        /// <summary>
        /// Uses the same order as the call handler: device check first, then the number, which is
        /// the only value passed to the messenger.
        /// </summary>
        private void Sms_Clicked(object sender, EventArgs e)
        {
            ISmsTask smsMessenger = CrossMessaging.Current.SmsMessenger;
            if (smsMessenger.CanSendSms)
            {
                if (!string.IsNullOrEmpty(PhoneNumber)) smsMessenger.SendSms(PhoneNumber);
                else Application.Current.MainPage.DisplayAlert(Global.Info, Global.ProPhoneNumberIsNotAvailable, Global.Ok);
            }
            else
                Application.Current.MainPage.DisplayAlert(Global.InvalidAction,
                    Global.YouCannotSendSmsThereIsProblemWithDevice, Global.Ok);
        }

     
    }
}
