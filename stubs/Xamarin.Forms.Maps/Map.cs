// Stand-in for Xamarin.Forms.Maps: the map view and its pins, with only the members the app uses.
// There is no map tile drawing; the Map keeps what the app gives it so the phone (stubs/Device)
// can show it: Pins (the pins placed), VisibleRegion (the region last moved to with MoveToRegion,
// null before), MapType, IsShowingUser, TrafficEnabled, HasScrollEnabled and
// HasZoomEnabled as set.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public MapSpan VisibleRegion { get; private set; }
        public MapType MapType { get; set; }
        public bool IsShowingUser { get; set; }
        public bool TrafficEnabled { get; set; }
        public bool HasScrollEnabled { get; set; } = true;
        public bool HasZoomEnabled { get; set; } = true;

        public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan;
    }

    public enum MapType { Street }

    public enum PinType { Generic, SearchResult }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        public double Latitude { get; }
        public double Longitude { get; }
        public static bool operator ==(Position a, Position b) => a.Latitude == b.Latitude && a.Longitude == b.Longitude;
        public static bool operator !=(Position a, Position b) => !(a == b);
        public override bool Equals(object o) => o is Position p && p == this;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
    }

    public sealed class Distance
    {
        Distance(double meters) => Meters = meters;
        public double Meters { get; }
        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public sealed class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }
        public Position Center { get; }
        public Distance Radius { get; }
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }
}
