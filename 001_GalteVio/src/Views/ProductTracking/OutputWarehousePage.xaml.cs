/*
 * Xamarin.Forms page that feeds scanned QR code text to a VMOutputWarehouse view model, which it
 * creates and binds itself to. The navigation bar back button and the hardware back button both
 * run the view model's close command. Scanner results and camera-switch toggles are passed to the
 * view model on the main thread.
 */
using GalteVio.Common.Helpers;
using GalteVio.ViewModels.NavigationBar;
using GalteVio.ViewModels.ProductDataTracking;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace GalteVio.Views.ProductTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutputWarehousePage : ContentPage
    {
        private VMOutputWarehouse PageViewModel;
        public OutputWarehousePage()
        {
            InitializeComponent();

            PageViewModel = new VMOutputWarehouse();

            BindingContext = PageViewModel;
        }

        void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);
            // Returning true marks the press as handled, so the platform does not pop the page
            // itself.
            return true;
        }
        private void qrScanner_OnScanResult(Result result)
        {
            // The dispatch task is not awaited, so the scan handler returns at once.
            Device.InvokeOnMainThreadAsync(() =>
            {
                PageViewModel.RequestQRCodeTag(result.Text);
            });
        }

        void Switch_Toggled(System.Object sender, ToggledEventArgs e)
        {
            // Each toggle, on or off, runs the same switch command.
            Device.InvokeOnMainThreadAsync(() =>
            {
                PageViewModel.SwitchCameraCommand.Execute(null);
            });
        }

    }
}
