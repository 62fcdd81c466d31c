using Xamarin.Forms;

namespace GalteVio.Common.Markups
{
    /// <summary>
    /// Theme values for x:Static in XAML.
    /// </summary>
    public static class AppResource
    {
        /// <summary>
        /// The app's ThemeMainColor resource, as App keeps it.
        /// </summary>
        public static Color Primary => App.MainBackground;
    }
}
