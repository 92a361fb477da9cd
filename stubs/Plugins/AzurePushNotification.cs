// Stand-in for the Plugin.AzurePushNotification package (not served here): registration with the notification hub
// completes at once (there is no hub), and the host raises the notifications a phone would receive or open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.AzurePushNotification.Abstractions
{
    public class AzurePushNotificationTokenEventArgs : EventArgs
    {
    }

    public class AzurePushNotificationDataEventArgs : EventArgs
    {
        public AzurePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class AzurePushNotificationResponseEventArgs : EventArgs
    {
        public AzurePushNotificationResponseEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public interface IAzurePushNotification
    {
        Task RegisterAsync(string[] tags);
        Task UnregisterAsync();
        event EventHandler<AzurePushNotificationTokenEventArgs> OnTokenRefresh;
        event EventHandler<AzurePushNotificationDataEventArgs> OnNotificationReceived;
        event EventHandler<AzurePushNotificationResponseEventArgs> OnNotificationOpened;

        /// <summary>Host: a notification with this payload arrives while the app runs.</summary>
        void RaiseNotificationReceived(IDictionary<string, object> data);
        /// <summary>Host: the user opens a notification with this payload.</summary>
        void RaiseNotificationOpened(IDictionary<string, object> data);
    }
}

namespace Plugin.AzurePushNotification
{
    using Plugin.AzurePushNotification.Abstractions;

    public static class CrossAzurePushNotification
    {
        public static IAzurePushNotification Current { get; } = new Hub();

        class Hub : IAzurePushNotification
        {
            public Task RegisterAsync(string[] tags) => Task.CompletedTask;
            public Task UnregisterAsync() => Task.CompletedTask;
            public event EventHandler<AzurePushNotificationTokenEventArgs> OnTokenRefresh;
            public event EventHandler<AzurePushNotificationDataEventArgs> OnNotificationReceived;
            public event EventHandler<AzurePushNotificationResponseEventArgs> OnNotificationOpened;

            public void RaiseNotificationReceived(IDictionary<string, object> data) =>
                OnNotificationReceived?.Invoke(this, new AzurePushNotificationDataEventArgs(data));

            public void RaiseNotificationOpened(IDictionary<string, object> data) =>
                OnNotificationOpened?.Invoke(this, new AzurePushNotificationResponseEventArgs(data));
        }
    }
}
