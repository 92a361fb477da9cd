/*
 * Log entry stored through the database context: time, type, numeric category, formatted details,
 * user name, and the device and app version it came from.
 */
using System;
using Plugin.DeviceInfo.Abstractions;

namespace GaltaNia.Logging
{
    public class Log : DomainObject
    {
        public DateTime Timestamp { get; set; }
        public string Type { get; set; }
        public int Category { get; set; }
        public string Details { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// Internal setters keep the device fields writable only inside this assembly, where Logger
        /// fills them.
        /// </summary>
        public string DeviceInfo { get; internal set; }
        public string DeviceId { get; internal set; }
        public Platform PlateForm { get; internal set; }
        public string AppVersion { get; internal set; }
    }
}
