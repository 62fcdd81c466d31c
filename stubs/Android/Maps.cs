// Stand-in for Android.Gms.Maps and Xamarin.Forms.Maps.Android: a map that keeps its markers, shows
// their info windows through the adapter and raises a click on one, and the map renderer that
// puts a Forms map's pins on it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using GoogleMap = Android.Gms.Maps.GoogleMap;
using Xamarin.Forms.Platform.Android;

namespace Android.Gms.Maps
{
    public class GoogleMap
    {
        readonly List<Marker> markers = new List<Marker>();
        IInfoWindowAdapter adapter;
        public IReadOnlyList<Marker> Markers => markers;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            markers.Add(marker);
            return marker;
        }

        public void Clear() => markers.Clear();

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => this.adapter = adapter;

        /// <summary>The info window a tap on the marker shows: the adapter's view, or null for the default.</summary>
        public Views.View ShowInfoWindow(Marker marker) => adapter?.GetInfoWindow(marker) ?? adapter?.GetInfoContents(marker);

        public void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));

        public interface IInfoWindowAdapter
        {
            Views.View GetInfoContents(Marker marker);
            Views.View GetInfoWindow(Marker marker);
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class BitmapDescriptor
    {
        internal BitmapDescriptor(string source) { Source = source; }
        public string Source { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromPath(string absolutePath) => new BitmapDescriptor(absolutePath);
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(Content.Res.Resources.FileOf(resourceId));
    }

    public class MarkerOptions
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public class Marker
    {
        internal Marker(MarkerOptions o) { Position = o.Position; Title = o.Title; Snippet = o.Snippet; Icon = o.Icon; }
        public LatLng Position { get; }
        public string Title { get; }
        public string Snippet { get; }
        public BitmapDescriptor Icon { get; }
    }
}

namespace Xamarin.Forms.Maps.Android
{

    public class MapRenderer : ViewRenderer<Map, global::Android.Views.View>
    {
        public MapRenderer(Context context) : base(context) { }

        public GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            if (e.OldElement != null) e.OldElement.Pins.CollectionChanged -= OnPinsChanged;
            if (e.NewElement != null && NativeMap == null) NativeMap = new GoogleMap();
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            e.NewElement.Pins.CollectionChanged += OnPinsChanged;
            if (e.OldElement == null) OnMapReady(NativeMap);
            AddPins();
        }

        protected virtual void OnMapReady(GoogleMap map) { }

        protected virtual MarkerOptions CreateMarker(Pin pin) =>
            new MarkerOptions().SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude)).SetTitle(pin.Label).SetSnippet(pin.Address);

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e) => AddPins();

        void AddPins()
        {
            NativeMap.Clear();
            foreach (var pin in Element.Pins.ToList()) NativeMap.AddMarker(CreateMarker(pin));
        }
    }
}
