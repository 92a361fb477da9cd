// Stand-in for the Plugin.DeviceInfo package (not served here): describes this machine; it is no phone, so its
// platform and idiom are Unknown.
using System;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform { Unknown }

    public enum Idiom { Unknown }

    public interface IDeviceInfo
    {
        string Id { get; }
        string Model { get; }
        string Version { get; }
        Platform Platform { get; }
        Idiom Idiom { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    public static class CrossDeviceInfo
    {
        public static bool IsSupported => true;
        public static IDeviceInfo Current { get; } = new Machine();

        class Machine : IDeviceInfo
        {
            public string Id => Environment.MachineName;
            public string Model => "unknown";
            public string Version => RuntimeInformation.OSDescription;
            public Platform Platform => Platform.Unknown;
            public Idiom Idiom => Idiom.Unknown;
        }
    }
}
