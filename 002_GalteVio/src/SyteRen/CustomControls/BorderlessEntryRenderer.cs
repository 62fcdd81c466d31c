/*
 * Android renderer for BorderlessEntry. On first attach it clears the native background; a
 * bordered entry then gets a GradientDrawable border with the element's colours, corner radius and
 * padding, while a borderless one gets zero margins and padding. Numeric entries get a key
 * listener and input type that allow a sign and a decimal point. After that, each change of
 * IsFocused or BorderColor rebuilds the background, switching to a blue focus highlight when the
 * element asks for one.
 */
using System.ComponentModel;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text.Method;
using Android.Widget;
using BeldaNex;
using GalteVio.Common.Utils;
using GalteVio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views;
using Color = Android.Graphics.Color;
using FormsApp=GalteVio.App;

[assembly: ExportRenderer(typeof(BorderlessEntry), typeof(SyteRen.CustomControls.BorderlessEntryRenderer))]
namespace SyteRen.CustomControls
{
    [Preserve(AllMembers = true)]
    public class BorderlessEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Uses the activity context held by MainApplication rather than a context passed in.
        /// </summary>
        public BorderlessEntryRenderer() : base(MainApplication.ActivityContext)
        {
        }

      

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Styling runs only on first attach, not when the renderer is moved to another
            // element.
            if (e.OldElement == null)
            {
                Control.Background = null;
                // Copies the control's current layout params, so margins can be zeroed while its
                // size settings are kept.
                AView.ViewGroup.MarginLayoutParams pmt = new AView.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                var Customcontrol = e.NewElement as BorderlessEntry;
                var d = new GradientDrawable();
                // A BorderWidth of zero means no border is drawn.
                if (Customcontrol.BorderWidth != 0)
                {
                    d.SetCornerRadius(0f);
                    // A black stroke and a white fill are the defaults; the checks below replace
                    // them only when BorderColor or CustomBackgroundColor is not fully
                    // transparent.
                    d.SetStroke(Customcontrol.BorderWidth, (Xamarin.Forms.Color.Black).ToAndroid());
                    d.SetColor(Xamarin.Forms.Color.White.ToAndroid());
                    if (((Xamarin.Forms.Color)Customcontrol.BorderColor).GetHexString() != "#00000000")
                    {
                        d.SetStroke(Customcontrol.BorderWidth, ((Xamarin.Forms.Color)Customcontrol.BorderColor).ToAndroid());
                    }

                    if (((Xamarin.Forms.Color)Customcontrol.CustomBackgroundColor).GetHexString() != "#00000000")
                    {
                        d.SetColor(((Xamarin.Forms.Color)Customcontrol.CustomBackgroundColor).ToAndroid());
                    }
                    // A zero radius keeps the square corners set above.
                    if (Customcontrol.BorderCornerRadiusAndroid != 0)
                    {
                        d.SetCornerRadius((float)Customcontrol.BorderCornerRadiusAndroid);
                    }
                    Control.SetBackground(d);
                     
                    pmt.SetMargins(0, 0, 0, 0);
                    this.LayoutParameters = pmt;
                    Control.LayoutParameters = pmt;
                    // Padding is in pixels: 40 left and right and 15 top and bottom, leaving room
                    // between the text and the border.
                    Control.SetPadding(40, 15, 40, 15);
                }
                else
                {
                    pmt.SetMargins(0, 0, 0, 0);
                    this.LayoutParameters = pmt;
                    Control.LayoutParameters = pmt;
                    Control.SetPadding(0, 0, 0, 0);
                    this.SetPadding(0, 0, 0, 0);

                }


            }

            
            // Numeric entries accept sign and decimal point. Versions before API 26 use the overload
            // without a locale. Later versions pass an English locale so the separator follows
            // English rules.
            if (Control != null && e.NewElement != null && e.NewElement.Keyboard == Keyboard.Numeric)
            {
                Java.Util.Locale locale = new Java.Util.Locale("en");
                if ((int)Android.OS.Build.VERSION.SdkInt < 26)
                    Control.KeyListener = DigitsKeyListener.GetInstance(true, true);
                else
                    Control.KeyListener = DigitsKeyListener.GetInstance(locale, true, true);
                Control.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.NumberFlagSigned;
            }
        }


        
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Property names are compared as literal strings.
            if (e.PropertyName == "IsFocused" || e.PropertyName == "BorderColor")
            {
                var Customcontrol = Element as BorderlessEntry;
                // Queued on the main thread because it replaces the native view's background.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The focus highlight is a blue stroke one pixel wider than BorderWidth, on
                    // white. Otherwise the colours of first setup return: a transparent BorderColor
                    // gives black, and on a bordered entry a transparent CustomBackgroundColor gives
                    // white.
                    if (Customcontrol.IsFocused && Customcontrol.IsForcusColorChange)
                    {
                        var d = new GradientDrawable();
                        d.SetCornerRadius((float)Customcontrol.BorderCornerRadiusAndroid);
                        // With a BorderWidth of 2, the focused stroke is 3 pixels wide.
                        d.SetStroke(Customcontrol.BorderWidth + 1, Xamarin.Forms.Color.Blue.ToAndroid());
                        d.SetColor(Xamarin.Forms.Color.White.ToAndroid());
                        Control.SetBackground(d);
                    }
                    else
                    {
                        // Unlike first setup, this path replaces the background even when
                        // BorderWidth is 0; the stroke is then 0 wide and the fill is
                        // CustomBackgroundColor as it is, possibly transparent.
                        var d = new GradientDrawable();
                        // The radius is applied as it is here, so 0 gives square corners.
                        d.SetCornerRadius((float)Customcontrol.BorderCornerRadiusAndroid);
                        d.SetStroke(Customcontrol.BorderWidth, (Customcontrol.BorderColor.GetHexString() != "#00000000" ? Customcontrol.BorderColor : Xamarin.Forms.Color.Black).ToAndroid());
                        d.SetColor((Customcontrol.BorderWidth != 0 && Customcontrol.CustomBackgroundColor.GetHexString() == "#00000000" ? Xamarin.Forms.Color.White : Customcontrol.CustomBackgroundColor).ToAndroid());
                        Control.SetBackground(d);
                    }

                });
            }
        }
    }
}
