/*
 * Launcher activity shown in the splash theme. Once it starts, it opens MainActivity and finishes
 * itself, so it leaves the back stack and pressing back in MainActivity does not return to it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;

namespace GalteVio.Droid
{
    [Activity(Icon = "@drawable/icon", Theme = "@style/MainTheme.Splash", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.UiMode | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.SmallestScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // No content view is ever set; what appears comes from the MainTheme.Splash theme.
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
            Finish();
        }
    }
}
