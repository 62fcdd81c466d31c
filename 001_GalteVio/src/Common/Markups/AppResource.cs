using Xamarin.Forms;

namespace GalteVio.Common.Markups
{
    /// <summary>
    /// Theme values for x:Static in XAML.
    /// </summary>
    public static class AppResource
    {
        /// <summary>
        /// The app's ThemeMainColor resource.
        /// </summary>
        public static Color Primary => Application.Current.Resources.TryGetValue("ThemeMainColor", out object color) ? (Color)color : Color.Default;
    }
}
