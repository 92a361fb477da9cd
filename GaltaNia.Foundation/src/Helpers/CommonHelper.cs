using System;
using System.Globalization;
using Xamarin.Forms;

namespace GaltaNia.Helpers
{
    /// <summary>
    /// Display helpers shared by the pages and services: storage addresses of pictures and
    /// documents, relative dates, and the device's map app.
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// A stored profile picture name joined onto AppSettings.ProfilePath; a full address is
        /// kept as it is and an empty name stays empty.
        /// </summary>
        public static string ProfileSource(string name)
        {
            return StoragePath(AppSettings.ProfilePath, name);
        }

        public static string DocumentSourceString(string name)
        {
            return StoragePath(AppSettings.DocumentPath, name);
        }

        private static string StoragePath(string basePath, string name)
        {
            if (string.IsNullOrEmpty(name) || Uri.IsWellFormedUriString(name, UriKind.Absolute))
            {
                return name ?? string.Empty;
            }
            return basePath + name;
        }

        public static string TimeAgo(DateTime date)
        {
            var span = DateTime.Now - date;
            if (span.TotalMinutes < 1)
                return "just now";
            if (span.TotalHours < 1)
                return Ago((int)span.TotalMinutes, "minute");
            if (span.TotalDays < 1)
                return Ago((int)span.TotalHours, "hour");
            if (span.TotalDays < 30)
                return Ago((int)span.TotalDays, "day");
            if (span.TotalDays < 365)
                return Ago((int)(span.TotalDays / 30), "month");
            return Ago((int)(span.TotalDays / 365), "year");
        }

        private static string Ago(int count, string unit)
        {
            return string.Format("{0} {1}{2} ago", count, unit, count == 1 ? "" : "s");
        }

        /// <summary>
        /// Opens the device's map app at the point, with the label as the pin's name.
        /// </summary>
        public static void LaunchMapApp(double latitude, double longitude, string label)
        {
            Device.OpenUri(new Uri(string.Format(CultureInfo.InvariantCulture, "geo:{0},{1}?q={0},{1}({2})",
                latitude, longitude, Uri.EscapeDataString(label ?? string.Empty))));
        }

        public static string ToCapitalize(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return char.ToUpper(text[0]) + text.Substring(1);
        }

        public static string GenerateUniqueId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
