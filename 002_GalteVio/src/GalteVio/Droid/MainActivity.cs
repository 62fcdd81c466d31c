using Android.App;
using Android.Content.PM;
using Android.OS;
using GalteVio.Droid.CustomControls;
using GalteVio.Droid.Service.StartusBar;
using GalteVio.Droid.Services.CompressImages;
using GalteVio.Droid.Services.Gps;
using GalteVio.Service.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace GalteVio.Droid
{
    /// <summary>
    /// Hosts the Forms app: started by SplashActivity, it sets up the platform, the screen size in
    /// dp, the Android services the shared code asks for, and then loads App.
    /// </summary>
    [Activity(Icon = "@drawable/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MainApplication.ActivityContext = this;
            Forms.Init(this, savedInstanceState);
            DeviceStatusBar.Activity = this;

            var metrics = Resources.DisplayMetrics;
            App.ScreenWidth = metrics.WidthPixels / metrics.Density;
            App.ScreenHeight = metrics.HeightPixels / metrics.Density;
            App.ToastDisplay = new ToastRenderer();
            DependencyService.Register<ICompressImages, ImageCompressed>();
            DependencyService.Register<IDeviceStatusBar, DeviceStatusBar>();
            DependencyService.Register<IDeviceLocation, DeviceLocation>();

            LoadApplication(new App());
        }
    }
}
