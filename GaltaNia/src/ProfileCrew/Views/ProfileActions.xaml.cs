/*
 * Provides call and SMS buttons for one phone number passed to the constructor. Each click handler
 * asks the Plugin.Messaging service whether the device supports the action. It then passes the
 * stored number on, or alerts on the app's main page when the number is null or empty.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GaltaNia.Resources;
using System.Diagnostics.CodeAnalysis;
using Plugin.Messaging;

namespace GaltaNia.ProfileCrew.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileActions : ContentView
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and only read by both handlers.
        /// </summary>
        private readonly String _PhoneNumber;

        #endregion

        #region Constructor


        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ProfileActions(string phoneNumber)
        {
            _PhoneNumber = phoneNumber;
            // Must run before the handlers are attached, since it creates CallButton and SMSButton
            // from the XAML.
            InitializeComponent();
            CallButton.Clicked += CallButton_Clicked;
            SMSButton.Clicked += Sms_Clicked;

        }
       
        #endregion

        #region Events

        #region Call

        private void CallButton_Clicked(object sender, EventArgs args)
        {
            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // If the device cannot dial, an invalid-action alert is shown whatever the number is.
            if (phoneDialer.CanMakePhoneCall)
            {
                if (!string.IsNullOrEmpty(_PhoneNumber))
                    phoneDialer.MakePhoneCall(_PhoneNumber);
                else
                    Application.Current.MainPage.DisplayAlert(Global.Info, Global.PhoneNumberIsNotAvailable, Global.Ok);
            }
            else
                Application.Current.MainPage.DisplayAlert(Global.InvalidAction, Global.YouCannotCallThereIsProblemWithDevice, Global.Ok);

        }

        #endregion

        #region SMS
        private void Sms_Clicked(object sender, EventArgs e)
        {
            var messenger = CrossMessaging.Current.SmsMessenger;
            // If the device cannot send SMS, the click has no visible effect.
            if (messenger.CanSendSms)
            {
                if (!string.IsNullOrEmpty(_PhoneNumber))
                    messenger.SendSms(_PhoneNumber);
                else
                    Application.Current.MainPage.DisplayAlert(Global.Info, Global.PhoneNumberIsNotAvailable, Global.Ok);
            }


        }

        #endregion
        #endregion

    }

}
