// Stand-in for Xamarin.CommunityToolkit: the effects the app attaches to its views, as attached
// properties. TouchEffect runs its Command on a tap; the others carry their values (nothing is
// drawn here).
// Phone hook: TouchEffect.Tap(element) is a tap on element: it runs the TouchEffect command of the
// element or of its nearest ancestor that has one, and returns whether there was one.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public static class TouchEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);
        public static readonly BindableProperty NormalOpacityProperty =
            BindableProperty.CreateAttached("NormalOpacity", typeof(double), typeof(TouchEffect), 1.0);
        public static readonly BindableProperty PressedOpacityProperty =
            BindableProperty.CreateAttached("PressedOpacity", typeof(double), typeof(TouchEffect), 1.0);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
        public static double GetNormalOpacity(BindableObject view) => (double)view.GetValue(NormalOpacityProperty);
        public static double GetPressedOpacity(BindableObject view) => (double)view.GetValue(PressedOpacityProperty);

        public static bool Tap(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                var command = GetCommand(e);
                if (command == null)
                    continue;
                var parameter = GetCommandParameter(e);
                if (command.CanExecute(parameter))
                    command.Execute(parameter);
                return true;
            }
            return false;
        }
    }

    public static class ShadowEffect
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(ShadowEffect), Color.Default);
        public static readonly BindableProperty OpacityProperty =
            BindableProperty.CreateAttached("Opacity", typeof(double), typeof(ShadowEffect), 1.0);
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.CreateAttached("Radius", typeof(double), typeof(ShadowEffect), 0.0);
        public static readonly BindableProperty OffsetYProperty =
            BindableProperty.CreateAttached("OffsetY", typeof(double), typeof(ShadowEffect), 0.0);

        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);
        public static double GetOpacity(BindableObject view) => (double)view.GetValue(OpacityProperty);
        public static double GetRadius(BindableObject view) => (double)view.GetValue(RadiusProperty);
        public static double GetOffsetY(BindableObject view) => (double)view.GetValue(OffsetYProperty);
    }

    public static class IconTintColorEffect
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), Color.Default);

        public static Color GetTintColor(BindableObject view) => (Color)view.GetValue(TintColorProperty);
    }

    public static class SafeAreaEffect
    {
        public static readonly BindableProperty SafeAreaProperty =
            BindableProperty.CreateAttached("SafeArea", typeof(SafeArea), typeof(SafeAreaEffect), default(SafeArea));

        public static SafeArea GetSafeArea(BindableObject view) => (SafeArea)view.GetValue(SafeAreaProperty);
    }

    /// <summary>Which edges (left, top, right, bottom) keep clear of the device's notches and bars.</summary>
    [TypeConverter(typeof(SafeAreaTypeConverter))]
    public struct SafeArea
    {
        public SafeArea(bool left, bool top, bool right, bool bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);
        public bool Left { get; }
        public bool Top { get; }
        public bool Right { get; }
        public bool Bottom { get; }
    }

    /// <summary>Reads "left,top,right,bottom", e.g. "False,False,False,True".</summary>
    public class SafeAreaTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value?.Split(',');
            if (parts?.Length != 4)
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(SafeArea)}");
            return new SafeArea(bool.Parse(parts[0].Trim()), bool.Parse(parts[1].Trim()), bool.Parse(parts[2].Trim()), bool.Parse(parts[3].Trim()));
        }
    }
}
