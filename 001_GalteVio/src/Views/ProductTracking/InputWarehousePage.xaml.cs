/*
 * Binds a new view model as this page's context and routes both the navigation bar's back tap and
 * the hardware back button to its close command.
 */
using GalteVio.ViewModels.ProductDataTracking;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ProductTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputWarehousePage : ContentPage
    {
        VMInputWarehouse PageViewModel;

        public InputWarehousePage()
        {
            InitializeComponent();

            PageViewModel = new VMInputWarehouse();

            this.BindingContext = PageViewModel;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);

            // Returning true marks the back press as handled, so Xamarin.Forms skips its default
            // pop and closing is left to the command.
            return true;
        }
    }
}
