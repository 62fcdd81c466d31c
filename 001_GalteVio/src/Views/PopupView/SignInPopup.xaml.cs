/*
 * A popup page from the Rg.Plugins library, with its layout loaded from compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPopup : PopupPage
    {
        public SignInPopup()
        {
            // Builds the XAML-declared layout, which must exist before its elements are used.
            InitializeComponent();
        }
    }
}
