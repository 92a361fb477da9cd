// Stand-in for the Xamarin.Forms.GoogleMaps package (not served here): a Map view that keeps its settings, pins and
// the region it was last moved to; no map is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public static bool operator ==(Position a, Position b) => a.Latitude == b.Latitude && a.Longitude == b.Longitude;
        public static bool operator !=(Position a, Position b) => !(a == b);
        public override bool Equals(object obj) => obj is Position p && p == this;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public static Distance FromMiles(double miles) => new Distance(miles * 1609.344);
    }

    public class MapSpan
    {
        const double EarthCircumference = 40075016.686;

        public MapSpan(Position center, Distance radius) { Center = center; Radius = radius; }
        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);

        // At zoom level z the map shows about 1/2^z of the earth's circumference across.
        public MapSpan WithZoom(double zoom) => new MapSpan(Center, new Distance(EarthCircumference / Math.Pow(2, zoom) / 2));
    }

    public enum PinType { Place }

    public class Pin
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; } = true;
    }

    [TypeConverter(typeof(CameraUpdateConverter))]
    public class CameraUpdate
    {
        public CameraUpdate(Position position, double zoom) { Position = position; Zoom = zoom; }
        public Position Position { get; }
        public double Zoom { get; }
    }

    // Reads "latitude, longitude[, zoom[, bearing, tilt]]"; bearing and tilt do not matter without a drawn map.
    public class CameraUpdateConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var n = value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new CameraUpdate(new Position(n[0], n[1]), n.Length > 2 ? n[2] : 0);
        }
    }

    public class Map : View
    {
        public CameraUpdate InitialCameraUpdate { get; set; }
        public bool MyLocationEnabled { get; set; }
        public bool HasZoomEnabled { get; set; } = true;
        public Thickness Padding { get; set; }
        public IList<Pin> Pins { get; } = new List<Pin>();
        public UiSettings UiSettings { get; } = new UiSettings();

        /// <summary>The region last moved to; null before any move.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
