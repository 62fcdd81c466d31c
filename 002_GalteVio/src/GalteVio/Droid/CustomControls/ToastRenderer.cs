/*
 * Shows a short toast near the top of the screen through the application context.
 */
using Android.Graphics;
using Android.Widget;
using GalteVio.CustomControls;
using GalteVio.Service.Interface;

namespace GalteVio.Droid.CustomControls
{
    public class ToastRenderer : IToast
    {
        public ToastRenderer()
        {
        }


        public void Show(string message)
        {
            // A null or empty message is swapped for a single dot, so a toast still appears.
            if (string.IsNullOrEmpty(message))
                message = ".";

            Toast toast = Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short);
            toast.SetGravity(Android.Views.GravityFlags.Top, 0, 0);
            toast.Show();
        }
    }
}
