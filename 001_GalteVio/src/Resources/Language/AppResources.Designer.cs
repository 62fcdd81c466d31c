using System.Resources;

namespace GalteVio.Resources.Language
{
    /// <summary>
    /// The app's texts (AppResources.resx, English; AppResources.vi.resx, Vietnamese), read in the
    /// current UI culture.
    /// </summary>
    public class AppResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("GalteVio.Resources.Language.AppResources", typeof(AppResources).Assembly);

        public static string System => ResourceManager.GetString("System");
        public static string English => ResourceManager.GetString("English");
        public static string Vietnamese => ResourceManager.GetString("Vietnamese");
    }
}
