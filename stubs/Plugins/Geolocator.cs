// Stand-in for the Plugin.Geolocator package (not served here): the fix is the position the host was given
// (Position); with none, location is reported as switched off.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        public double Altitude { get; set; }
    }

    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        bool IsListening { get; }
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<Position> GetLastKnownLocationAsync();

        /// <summary>Host: the device's position; null means location is off.</summary>
        Position Position { get; set; }
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new Locator();

        class Locator : IGeolocator
        {
            public Position Position { get; set; }
            public bool IsGeolocationAvailable => true;
            public bool IsGeolocationEnabled => Position != null;
            public bool IsListening => false;
            public double DesiredAccuracy { get; set; }

            /// <summary>
            /// Timeout, token and includeHeading are ignored: it returns the host's Position at
            /// once, or null when location is off, where the package waits for a fix.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) =>
                Task.FromResult(Position);

            public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(Position);
        }
    }
}
