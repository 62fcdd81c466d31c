/*
 * A popup page whose content comes from its XAML markup, compiled at build time.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignOutPopup : PopupPage
    {
        public SignOutPopup()
        {
            // Builds the elements declared in XAML, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
