/*
 * Page code-behind that creates its own VMWriteInitialData as binding context and sends both the
 * navigation bar's back tap and the hardware back button to that view model's ClosePageCommand.
 */
using System;
using GalteVio.ViewModels.NavigationBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.Common;
using GalteVio.ViewModels.ProductDataTracking;
using BeldaNex;
using GalteVio.Resources.Font;
using GalteVio.Common.Markups;

namespace GalteVio.Views.ProductTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WriteInitialDataPage : ContentPage
    {
        VMWriteInitialData PageViewModel;
        public WriteInitialDataPage()
        {
            InitializeComponent();
           
            PageViewModel = new VMWriteInitialData();
            BindingContext = PageViewModel;
        }

        void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);
            // Returning true marks the back press as handled, so the platform does not pop the
            // page itself; if ClosePageCommand is null, nothing closes it.
            return true;
        }
    }
}
