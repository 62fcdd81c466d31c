using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    /// <summary>
    /// Spinner shown over the screen while a request runs; the caller pushes and removes it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyPopupPage : PopupPage
    {
        public BusyPopupPage()
        {
            InitializeComponent();
        }
    }
}
