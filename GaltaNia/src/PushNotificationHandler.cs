/*
 * Connects the Azure push plugin's events to the app once RegisterForPushEvents has subscribed the
 * handlers. A token refresh unregisters the device when no user name is set, and re-registers
 * through the authentication service otherwise. Received and opened notifications are broadcast
 * through MessagingCenter. An opened notification is also kept in a static field shared by all
 * instances, until MarkNotificationIsHandled clears it. Log-off and session expiry both log out
 * and then replace the main page with the login page.
 */
using GaltaNia.Identity;
using GaltaNia.Messaging;
using Plugin.AzurePushNotification;
using Plugin.AzurePushNotification.Abstractions;
using System;
using Xamarin.Forms;


namespace GaltaNia
{
    public partial class PushNotificationHandler : IPushNotificationHandler
    {
        /// <summary>
        /// Holds one notification at a time, so a second opening before it is handled overwrites
        /// the first.
        /// </summary>
        static AzurePushNotificationResponseEventArgs LastEvent;

        async public void OnTokenRefresh(object sender, AzurePushNotificationTokenEventArgs args)
        {
            // A null, empty or whitespace user name counts as logged out.
            if (string.IsNullOrWhiteSpace(LoggedInUser.UserName))
            {
                await CrossAzurePushNotification.Current.UnregisterAsync();
            }
            else
            {
                await Registry.AuthenticationService().RegisterForPushNotification();
            }
        }

        /// <summary>
        /// Each call adds the handlers again, so calling it twice makes every event run twice.
        /// </summary>
        public void RegisterForPushEvents()
        {
            CrossAzurePushNotification.Current.OnTokenRefresh += OnTokenRefresh;
            CrossAzurePushNotification.Current.OnNotificationReceived += OnNotificationReceived;
            CrossAzurePushNotification.Current.OnNotificationOpened += OnNotificationOpened;
        }
        void SetLoginPage()
        {
		var login = new Login();
		NavigationPage.SetTitleIcon(login, "titleIcon.png");
		NavigationPage.SetHasNavigationBar(login, false);
            // A new NavigationPage as MainPage discards the whole existing navigation stack.
            App.Current.MainPage = new NavigationPage(login);            
        }

        /// <summary>
        /// Hands a received notification to whoever listens, e.g. an open chat appends the message.
        /// </summary>
        public void OnNotificationReceived(object sender, AzurePushNotificationDataEventArgs args)
        {
            MessagingCenter.Send(this, DomainEvent.NotificationReceived, args);
        }

        /// <summary>
        /// Kept as the last opened notification until it is marked handled, so a page that opens
        /// later can still route to it.
        /// </summary>
        public void OnNotificationOpened(object sender, AzurePushNotificationResponseEventArgs args)
        {
            LastEvent = args;
            MessagingCenter.Send(this, DomainEvent.NotificationOpened, args);
        }

        public void MarkNotificationIsHandled()
        {
            // After this, GetLastNotificationOpened returns null until another notification is
            // opened.
            LastEvent = null;
        }

        public AzurePushNotificationResponseEventArgs GetLastNotificationOpened()
        {
            return LastEvent;
        }

        void Logoff()
        {
            // Logout runs before the page switch, so the login page appears with the session
            // already ended.
            Registry.Get<IAuthenticationService>().Logout();            
            SetLoginPage();		
        }

        void OnSessionExpiredAction()
        {
          Registry.Get<IAuthenticationService>().Logout();              
          SetLoginPage();
        }       
    }
}
