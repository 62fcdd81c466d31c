using Android.Content;

namespace GalteVio.Droid
{
    /// <summary>
    /// The application; ActivityContext is the running MainActivity, which the custom renderers
    /// are created with.
    /// </summary>
    public class MainApplication : Android.App.Application
    {
        public static Context ActivityContext { get; set; }
    }
}
