/*
 * Holds the app's configuration as static read-only properties: server address, mobile version,
 * local database name, storage base URLs, and credentials or connection strings for SMS, push
 * notifications and Azure Storage. Nothing is cached, so each read recomputes its value.
 */
using GaltaNia.Identity;
using System;

namespace GaltaNia
{
    /// <summary>
    /// Compiled-in settings. Every value but ServerUrl is a constant, so changing one means
    /// rebuilding the app; ServerUrl reads the environment variable GALTANIA_SERVER_URL when it is
    /// set.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Read fresh on every access, so a change to the environment variable takes effect at the
        /// next read; while it is unset the public default address is used.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                return Environment.GetEnvironmentVariable("GALTANIA_SERVER_URL") ?? "https://www.jobsportal.example/";
            }
        }

        /// <summary>
        /// Derived from ServerUrl on every read, purely by checking whether the string contains a
        /// colon.
        /// </summary>
        public static bool IsDevEnviornment
        {
            get
            {
                return ServerUrl.Contains(":");
            }
        }
     
        public static string MobileVersion
        {
            get
            {
                return "19.11.29.1";
            }
        }
        public static string DbName
        {
            get
            {
                return "sample-mobile-app";
            }
        }
        
        public static bool AutoLoginEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each base URL ends in a slash, so a file name can be appended directly to form a full
        /// address.
        /// </summary>
        public static string ImagePath
        {
            get { return "https://storage.example/image/"; }
        }

        public static string DocumentPath
        {
            get { return "https://storage.example/documents/"; }
        }
        public static string ProfilePath
        {
            get { return "https://storage.example/profileimages-1/"; }
        }
        public static string FacebookAppId
        {
            get { return "<facebook-app-id>"; }
        }

        public static string TwilioAccoundSid
        {
            get { return "<twilio-account-sid>"; }
        }

        public static string TwilioAuthToken
        {
            get { return "<twilio-auth-token>"; }
        }

        public static string SmsToken
        {
            get { return "<sms-token>"; }
        }

        public static string FromSmsNumber
        {
            get { return "+15555550100"; }
        }

        public static string NotificationHubName
        {
            get { return "<notification-hub-name>"; }
        }
        /// <summary>
        /// Uses the listen shared-access policy of the notification hub named above, which lets the
        /// device register for notifications.
        /// </summary>
        public static string ListenConnectionString
        {
            get { return "Endpoint=sb://<namespace>.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>"; }
        }

        public static string StorageConnection
        {
            get { return "DefaultEndpointsProtocol=https;AccountName=<account-name>;AccountKey=<account-key>;EndpointSuffix=core.windows.net"; }
        }
    }
}
