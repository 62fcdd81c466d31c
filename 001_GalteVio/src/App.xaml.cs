using GalteVio.Common.Bussiness;
using GalteVio.Common.Markups;
using GalteVio.Resources.Language;
using GalteVio.Service.Implement;
using GalteVio.Service.Interface;
using System.Globalization;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace GalteVio
{
    public partial class App : Application
    {
        public static XCTTranslateMarkup translateMarkup = new XCTTranslateMarkup();
        /// <summary>Screen size in device-independent units, set by the platform head.</summary>
        public static double ScreenWidth;
        public static double ScreenHeight;
        public static Color MainBackground;
        /// <summary>Set by the platform head.</summary>
        public static IToast ToastDisplay;

        /// <summary>
        /// Restores the session and the chosen language from the stored properties, then opens the
        /// home screen inside the navigation page that every screen pushes onto.
        /// </summary>
        public App()
        {
            InitializeComponent();
            MainBackground = (Color)Resources["ThemeMainColor"];

            // Screens unbox "is_sign_in" without checking it exists, so a first start stores the
            // signed-out value.
            if (!Properties.ContainsKey("is_sign_in"))
                Properties["is_sign_in"] = false;
            Setting.Instance.IsSignIn = (bool)Properties["is_sign_in"];
            // No TruePoint is stored, so a new start has none verified yet.
            Setting.Instance.CurrentTruePoint = null;

            // "Language" holds the culture code chosen on the home screen; null or absent means
            // the system language.
            LocalizationResourceManager.Current.Init(AppResources.ResourceManager);
            Properties.TryGetValue("Language", out var language);
            LocalizationResourceManager.Current.CurrentCulture = language == null ? CultureInfo.CurrentCulture : new CultureInfo(language.ToString());

            MainPage = new TransitionNavigationPage(new Views.MainPage());
        }
    }
}
