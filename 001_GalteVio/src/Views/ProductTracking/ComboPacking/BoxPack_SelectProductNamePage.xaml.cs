/*
 * Page that binds a new VMBoxPacking, loads box names when its list is empty, and sends both back
 * paths to the view model's close command.
 */
using System;
using GalteVio.ViewModels.ProductDataTracking;
using Xamarin.Forms;

namespace GalteVio.Views.ProductTracking.ComboPacking
{
    public partial class BoxPack_SelectProductNamePage : ContentPage
    {
        VMBoxPacking PageViewModel;

        public BoxPack_SelectProductNamePage()
        {
            this.PageViewModel = new VMBoxPacking();
            InitializeComponent();

            this.BindingContext = this.PageViewModel;

            // Fetches only when ListName is null or empty, so an already filled list is not
            // requested again.
            if(PageViewModel.ListName == null || PageViewModel.ListName.Count <= 0)
            {
                PageViewModel.RequestBoxNameData();
            }
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);
            // Returning true cancels the default back navigation, so closing relies on
            // ClosePageCommand; if it is null, the back press does nothing.
            return true;
        }
    }
}
