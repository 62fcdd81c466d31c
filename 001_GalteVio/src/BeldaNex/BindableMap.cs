/*
 * Extends the Xamarin.Forms map with two bindable properties, a pin list and a center position.
 * They reach the native map only when its platform renderer is attached: at that moment the map's
 * pins are replaced with the bound list and the view is centered on the bound position.
 */
using GalteVio.CustomControls.Maps;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace BeldaNex
{
    public class BindableMap : Map
    {
        public IList<PinExtent> MapPins
        {
            get { return (IList<PinExtent>)GetValue(MapPinsProperty); }
            set { SetValue(MapPinsProperty, value); }
        }

        /// <summary>
        /// The default value creator gives each map its own empty list rather than one list shared
        /// by every instance.
        /// </summary>
        public static readonly BindableProperty MapPinsProperty =
            BindableProperty.Create("PinExtent", typeof(IList<PinExtent>), typeof(BindableMap), null, defaultValueCreator: b => new List<PinExtent>());

        public Position MapPosition
        {
            get { return (Position)GetValue(MapPositionProperty); }
            set { SetValue(MapPositionProperty, value); }
        }

        public static readonly BindableProperty MapPositionProperty =
            BindableProperty.Create("MapPosition", typeof(Position), typeof(BindableMap), new Position(0, 0), propertyChanged: (b, o, n) =>
            {

            });

        /// <summary>
        /// The base implementation is called first, so base handling of property changes still
        /// runs.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // This is the only place the bound values are copied, and MapPosition's change handler
            // is empty, so later edits to MapPins or MapPosition do not move the map or change its
            // pins until the renderer changes again.
            if (propertyName == "Renderer")
            {
                Pins.Clear();
                foreach (var item in MapPins)
                {
                    Pins.Add(item);
                }
                // The view is centered on MapPosition with a 500 m radius around it.
                MoveToRegion(MapSpan.FromCenterAndRadius(MapPosition, Distance.FromMeters(500)));
            }
        }
    }

}
