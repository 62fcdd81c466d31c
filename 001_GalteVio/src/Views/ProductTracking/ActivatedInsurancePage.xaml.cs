/*
 * Builds the page around a new VMActivatedInsurance as its binding context, and sends both the
 * navigation bar's back tap and the system back button to that view model's ClosePageCommand.
 */
using System;
using GalteVio.ViewModels.ProductDataTracking;
using GalteVio.ViewModels.NavigationBar;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ProductTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivatedInsurancePage : ContentPage
    {
        VMActivatedInsurance PageViewModel;
        public ActivatedInsurancePage()
        {
            InitializeComponent();
            PageViewModel = new VMActivatedInsurance();
            this.BindingContext = PageViewModel;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        /// <summary>
        /// Returning true stops the platform from popping the page itself, so closing depends on
        /// ClosePageCommand; if that command is null, the back press does nothing.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            PageViewModel.ClosePageCommand?.Execute(null);
            return true;
        }
    }
}
