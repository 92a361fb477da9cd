/*
 * Handler contract for Azure push notifications: three handlers take the plugin's token-refresh,
 * received and opened event arguments. The last opened notification can be fetched and then marked
 * as handled.
 */
using Plugin.AzurePushNotification.Abstractions;

namespace GaltaNia.Messaging
{
    public interface IPushNotificationHandler
    {
        void RegisterForPushEvents();

        void OnTokenRefresh(object sender, AzurePushNotificationTokenEventArgs args);

        void OnNotificationReceived(object sender, AzurePushNotificationDataEventArgs args);

        void OnNotificationOpened(object sender, AzurePushNotificationResponseEventArgs args);

        AzurePushNotificationResponseEventArgs GetLastNotificationOpened();

        void MarkNotificationIsHandled();
    }
}
