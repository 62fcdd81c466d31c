/*
 * Lets XAML round a view's corners through an attached CornerRadius property. The change handler
 * keeps a single RoundCornersEffect on the view while the radius is positive and removes it at
 * zero, and the effect routes to a platform implementation.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;


namespace BeldaNex
{
    public class RoundCornersEffect : RoutingEffect
    {
        /// <summary>
        /// This id must equal the name under which the platform effect is exported, or the routing
        /// effect finds no platform implementation.
        /// </summary>
        public RoundCornersEffect() : base("TrueData.RoundCornersEffect") { }

        public static readonly BindableProperty CornerRadiusProperty =
          BindableProperty.CreateAttached("CornerRadius",
            typeof(int),
            typeof(RoundCornersEffect),
            0,
            propertyChanged: OnCornerRadiusChanged);

        public static int GetCornerRadius(BindableObject view)
        {
            return (int)view.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(BindableObject view, int value)
        {
            view.SetValue(CornerRadiusProperty, value);
        }

        private static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;

            var borderRadius = (int)newValue;

            var effect = view.Effects.OfType<RoundCornersEffect>().FirstOrDefault();

            // Example: setting 8 adds the effect; changing to 12 finds the existing one and adds
            // nothing; setting 0 removes it. A negative radius matches neither branch and leaves
            // the effects unchanged.
            if (borderRadius > 0 && effect == null)
            {
                view.Effects.Add(new RoundCornersEffect());
            }

            if (borderRadius == 0 && effect != null)
            {
                view.Effects.Remove(effect);
            }
        }
    }
}
