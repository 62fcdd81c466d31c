/*
 * Creates its own view model, binds the page to it, and sends both the navigation bar's back tap
 * and the system back button to that view model's close command.
 */
using GalteVio.ViewModels.ProductDataTracking;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ProductTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProducingWarehousePage : ContentPage
    {
        public VMProducingWarehouse PageViewModel;
        public ProducingWarehousePage()
        {
            InitializeComponent();
            this.PageViewModel = new VMProducingWarehouse();
            BindingContext = this.PageViewModel;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            this.PageViewModel.PageCloseCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            this.PageViewModel.PageCloseCommand?.Execute(null);
            // Returning true stops the default pop, so the page stays open if the close command is
            // null.
            return true;
        }
    }
}
