/*
 * Reads fields from Azure push notification payloads for both data and response event args, which
 * delegate to shared private helpers over the Data dictionary. iOS payloads carry keys prefixed
 * with aps., other platforms use plain keys, and each helper picks the key set by
 * Device.RuntimePlatform. Missing keys give an empty string, Guid.Empty or default rather than
 * throwing. Event names and messages are lower-cased, so callers can compare them regardless of
 * case.
 */
using Plugin.AzurePushNotification.Abstractions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GaltaNia
{
    public static class PusNotificationExtenstions
    {
        public static string GetEventName(this AzurePushNotificationResponseEventArgs args)
        {
            return GetEventName(args.Data);
        }

        public static string GetMessage(this AzurePushNotificationResponseEventArgs args)
        {
            return GetMessage(args.Data);
        }

        public static Guid GetObjectId(this AzurePushNotificationResponseEventArgs args)
        {
            return GetObjectId(args.Data);
        }

        public static string GetEventName(this AzurePushNotificationDataEventArgs args)
        {
            return GetEventName(args.Data);
        }

        public static Guid GetObjectId(this AzurePushNotificationDataEventArgs args)
        {
            return GetObjectId(args.Data);
        }

        public static string GetMessage(this AzurePushNotificationDataEventArgs args)
        {
            return GetMessage(args.Data);
        }

        public static T GetData<T>(this AzurePushNotificationDataEventArgs args, string key)
        {
            return GetData<T>(key, args.Data);
        }

        public static T GetData<T>(this AzurePushNotificationResponseEventArgs args, string key)
        {
            return GetData<T>(key, args.Data);
        }

        /// <summary>
        /// Converts the value with Convert.ChangeType, so it must convert to T: a string "5" read
        /// as int gives 5, while an unconvertible value throws. A key missing under the current
        /// platform's naming gives default(T), and keys under the other platform's naming are
        /// ignored.
        /// </summary>
        static T GetData<T>(string key, IDictionary<string, object> data)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var actualKey = $"aps.{key}";
                if (data.ContainsKey(actualKey))
                {
                    return (T)Convert.ChangeType(data[actualKey], typeof(T));
                }
            }
            else
            {
                if (data.ContainsKey(key))
                {
                    return (T)Convert.ChangeType(data[key], typeof(T));
                }
            }
            return default(T);
        }

        /// <summary>
        /// On iOS the text comes from the flattened aps.alert.body key and elsewhere from body; a
        /// null value comes back as an empty string, otherwise the text is lower-cased.
        /// </summary>
        static string GetMessage(IDictionary<string, object> data)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (data.ContainsKey("aps.alert.body"))
                {
                    return Convert.ToString(data["aps.alert.body"]).ToLowerInvariantSafe();
                }
            }
            else
            {
                if (data.ContainsKey("body"))
                {
                    return Convert.ToString(data["body"]).ToLowerInvariantSafe();

                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The value must be text the Guid constructor accepts; otherwise it throws a
        /// FormatException, unlike a missing key, which returns Guid.Empty.
        /// </summary>
        static Guid GetObjectId(IDictionary<string, object> data)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (data.ContainsKey("aps.id"))
                {
                    return new Guid(Convert.ToString(data["aps.id"]));
                }
            }
            else
            {
                if (data.ContainsKey("id"))
                {
                    return new Guid(Convert.ToString(data["id"]));
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// iOS uses aps.eventName while other platforms use event, so the two key names differ by
        /// more than the prefix.
        /// </summary>
        static string GetEventName(IDictionary<string, object> data)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (data.ContainsKey("aps.eventName"))
                {
                    return Convert.ToString(data["aps.eventName"]).ToLowerInvariantSafe();
                }
            }
            else
            {
                if (data.ContainsKey(("event")))
                {
                    return Convert.ToString(data["event"]).ToLowerInvariantSafe();

                }
            }

            return string.Empty;
        }

    }
}
