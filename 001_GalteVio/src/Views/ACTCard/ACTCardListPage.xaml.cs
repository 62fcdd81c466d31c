/*
 * Xamarin.Forms page that builds its view model, binds to it, and sends both the navigation-bar
 * back tap and the hardware back button to that model's close command.
 */
using GalteVio.ViewModels.ACTCard;
using Xamarin.Forms;
namespace GalteVio.Views.ACTCard
{
    public partial class ACTCardListPage : ContentPage
    {
        VMACTCardList PageViewModel;
        public ACTCardListPage()
        {
            PageViewModel = new VMACTCardList();
            InitializeComponent();
            this.BindingContext = PageViewModel;
        }
        private void VMNavigationBar_BackButtonTapped(object sender, System.EventArgs e)
        {
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);
            // Returning true marks the press as handled, so the platform does not pop the page
            // itself; if the command is null, the page stays open.
            return true;
        }
    }
}
