/*
 * Draws a BindableMap with Google Maps on Android. Markers are built from the Forms pins and carry
 * per-pin icons, info windows are inflated from a layout that shows the marker title and snippet,
 * and a tap on an info window opens the matching pin's Url. OnElementChanged keeps the map's
 * MapPins list, and OnMapReady then wires the click handler and registers this class as the info
 * window adapter. The click handler finds the pin by comparing marker positions against that kept
 * list.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using collection = System.Collections.Generic;
using vi = Android.Views;
using w = Android.Widget;
using GalteVio.CustomControls.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using static Android.Gms.Maps.GoogleMap;
using Android.Views;
using Android.Graphics.Drawables;
using Xamarin.Forms.Platform.Android;

using Android.Graphics;
using Android.Runtime;
using BeldaNex;
using GalteVio.Droid;
using GalteVio.Droid.CustomControls;
using GalteVio.Service.Interface;

[assembly: ExportRenderer(typeof(BeldaNex.BindableMap), typeof(CustomMapRenderer))]
namespace GalteVio.Droid.CustomControls
{
    public class CustomMapRenderer : MapRenderer, IInfoWindowAdapter
    {
        /// <summary>
        /// Pin list of the current BindableMap, taken in OnElementChanged and searched by
        /// GetCustomPin; it stays null until a map element is attached.
        /// </summary>
        collection.IList<GalteVio.CustomControls.Maps.PinExtent> pinextents;

        public CustomMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            // Unhooks the click handler from the previous element's map, so a renderer moved to a
            // new element does not keep a second subscription.
            if (e.OldElement != null)
            {
                NativeMap.InfoWindowClick -= OnInfoWindowClick;
            }

            if (e.NewElement != null)
            {
                // The cast throws for any other Map type; the renderer is exported only for
                // BindableMap.
                var formsMap = (BeldaNex.BindableMap)e.NewElement;
                pinextents = formsMap.MapPins;
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            // OnMapReady hands over the GoogleMap, and the click handler and info window adapter
            // are attached to it here.
            NativeMap.InfoWindowClick += OnInfoWindowClick;
            // Passing this makes Google Maps call GetInfoWindow and then GetInfoContents for each
            // marker whose window opens.
            NativeMap.SetInfoWindowAdapter(this);
        }

        protected override Android.Gms.Maps.Model.MarkerOptions CreateMarker(Xamarin.Forms.Maps.Pin pin)
        {
            var marker = new Android.Gms.Maps.Model.MarkerOptions();
            // The title and snippet set here are what GetInfoContents later reads back from the
            // Marker.
            marker.SetPosition(new Android.Gms.Maps.Model.LatLng(pin.Position.Latitude, pin.Position.Longitude));
            marker.SetTitle(pin.Label);
            marker.SetSnippet(pin.Address);

            // Each marker takes its icon from its own pin extent (BindableMap adds the extents as its pins).
            // Without a LinkFile, the bundled pin drawable is used.
            var extent = pin as PinExtent;
            if (extent != null && !String.IsNullOrEmpty(extent.LinkFile))
            {
                marker.SetIcon(Android.Gms.Maps.Model.BitmapDescriptorFactory.FromPath(extent.LinkFile));
            }
            else
            {
                marker.SetIcon( Android.Gms.Maps.Model.BitmapDescriptorFactory.FromResource(Resource.Drawable.icon_Pin_53x83));
            }
            
            return marker;
        }

        void OnInfoWindowClick(object sender, InfoWindowClickEventArgs e)
        {
            var pin = GetCustomPin(e.Marker);
            // Nothing happens when no pin shares the marker's position or the matching pin has a
            // blank Url.
            if (pin != null && !string.IsNullOrWhiteSpace(pin.Url))
            {
                var uri = Android.Net.Uri.Parse(pin.Url);
                var intent = new Intent(Intent.ActionView, uri);
                // NewTask is required because the application context, not an activity, starts the
                // intent.
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
        }

        public vi.View GetInfoContents(Marker marker)
        {
            var inflater = Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as vi.LayoutInflater;
            if (inflater != null)
            {
                vi.View view;
                // Inflated with no parent; because GetInfoWindow returns null, Google Maps places
                // this view inside its default window frame.
                view = inflater.Inflate(Resource.Layout.map_info_window, null);
                w.TextView infoTitle = view.FindViewById<w.TextView>(Resource.Id.InfoWindowTitle);
                w.TextView infoSubtitle = view.FindViewById<w.TextView>(Resource.Id.InfoWindowSubtitle);

                if (infoTitle != null)
                {
                    infoTitle.Text = marker.Title;
                }
                if (infoSubtitle != null)
                {
                    infoSubtitle.Text = marker.Snippet;
                }

                return view;
            }
            // A null return lets Google Maps fall back to its default contents.
            return null;
        }

        public vi.View GetInfoWindow(Marker marker)
        {
            // Null tells Google Maps to keep its default frame and ask GetInfoContents for the
            // inside.
            return null;
        }

        private PinExtent GetCustomPin(Marker annotation)
        {
            var position = new Position(annotation.Position.Latitude, annotation.Position.Longitude);
            
            if (pinextents != null)
            {
                foreach (var pin in pinextents)
                {
                    // Latitude and longitude must match exactly, and the first matching pin wins,
                    // so two pins at the same spot both resolve to the earlier one in the list.
                    if (pin.Position == position)
                    {
                        return pin;
                    }
                }
            }
            
            return null;
        }

    }
}
