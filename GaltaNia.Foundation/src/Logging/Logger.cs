/*
 * Writes log entries for the app. Device description, id and platform are read once, when the
 * class is first used, and reused for every entry. The public Log methods all funnel into AddLog,
 * which formats the text, stamps the time, user and app version, and inserts one Log row through
 * the registry's database context.
 */
using System;
using GaltaNia.Identity;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;

namespace GaltaNia.Logging
{
    public static class Logger
    {
        private static readonly Platform _PlateForm;
        private static readonly string _DeviceInfo;
        private static readonly string _DeviceId;

        /// <summary>
        /// Any failure while reading device info is swallowed so logging still works; the fields
        /// then keep the empty strings set above, and the platform keeps its default value.
        /// </summary>
        static Logger()
        {
            _DeviceInfo = string.Empty;
            _DeviceId = string.Empty;

            try
            {
                var dinfo = CrossDeviceInfo.Current;

                _DeviceInfo = string.Format("M={0}, OS= {1}, Type= {2}", dinfo.Model, dinfo.Version, dinfo.Idiom);
                _DeviceId = dinfo.Id;
                _PlateForm = dinfo.Platform;
            }
            catch
            {
            }
        }

        public static void LogError(string type, string details, params object[] values)
        {
            AddLog(LogCategory.Error, type, details, values);
        }

        public static void LogWarning(string type, string details, params object[] values)
        {
            AddLog(LogCategory.Warning, type, details, values);
        }

        public static void LogInformation(string type, string details, params object[] values)
        {
            AddLog(LogCategory.Information, type, details, values);
        }

        public static void LogException(string type, Exception ex)
        {
            // Exception text is passed with no values, so braces inside it are never treated as
            // format placeholders.
            AddLog(LogCategory.Error, type, ex.ToLogString());
        }

        private static void AddLog(LogCategory category, string type, string details, params object[] values)
        {
            var info = details;

            // Formatting happens only when values are given, so plain text with braces passes
            // unchanged; with values, "Saved {0}" and 5 becomes "Saved 5", and mismatched
            // placeholders make string.Format throw a FormatException.
            if (values != null && values.Length > 0)
            {
                info = string.Format(details, values);
            }

            var context = Registry.DbContext();

            // If no context is available, the entry is silently dropped.
            context?.Insert(new Log
            {
                Timestamp = DateTime.Now,
                Category = (int) category,
                Details = info,
                Type = type,
                UserName = LoggedInUser.UserName,

                DeviceInfo = _DeviceInfo,
                DeviceId = _DeviceId,
                PlateForm = _PlateForm,
                AppVersion = AppSettings.MobileVersion
            });
        }
    }
}
