using GalteVio.ViewModels.Flyout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Flyout
{
    /// <summary>
    /// The menu side of FlyPage; FlyPage handles the taps on its ListView.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyPageFlyout : ContentPage
    {
        public ListView ListView;

        public FlyPageFlyout()
        {
            InitializeComponent();

            BindingContext = new VMFlyout();
            ListView = MenuItemsListView;
        }
    }
}
