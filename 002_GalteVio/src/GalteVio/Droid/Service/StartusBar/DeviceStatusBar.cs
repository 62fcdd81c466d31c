/*
 * Reports the Android status bar height in density-independent units, read from the system
 * "status_bar_height" dimension through the static Activity, which must be set before GetHeight is
 * called.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using GalteVio.Service.Interface;
using Application = Android.App.Application;

namespace GalteVio.Droid.Service.StartusBar
{
    public class DeviceStatusBar : IDeviceStatusBar
    {
        public static Activity Activity { get; set; }
        public int GetHeight()
        {
            var result = 0;
            try
            {
                int resourceId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    // Pixels are divided by screen density and truncated: 72 px at density 3.0
                    // gives 24.
                    result = (int)(Activity.Resources.GetDimensionPixelOffset(resourceId) / Activity.Resources.DisplayMetrics.Density);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as Activity still being null, leaves result at 0, as does a
                // resource id of 0.
                var msg = e.Message;
            }
            return result;
        }
    }
}
