/*
 * Box-packing page code-behind that binds its XAML to the given view model, starts NFC when built,
 * and forwards back navigation, QR scan results and camera-switch toggles to that view model.
 */
using GalteVio.ViewModels.ProductDataTracking;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace GalteVio.Views.ProductTracking.ComboPacking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoxPack_Content : ContentPage
    {
        VMBoxPacking PageViewModel;
        public BoxPack_Content(VMBoxPacking PageViewModel)
        {
            this.PageViewModel = PageViewModel;

            InitializeComponent();

            base.BindingContext = PageViewModel;
            this.PageViewModel.StartNFC();
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.PreviousCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.PreviousCommand?.Execute(null);
            // Returning true suppresses the default hardware back navigation, so PreviousCommand
            // alone decides where the page goes.
            return true;
        }

        private void qrScanner_OnScanResult(Result result)
        {
            // Scan results are handed to the view model on the main thread, so any UI updates it
            // triggers happen there.
            Device.InvokeOnMainThreadAsync(() => {
                PageViewModel.RequestQRCodeTag(result.Text);
            });
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // The camera switch is also executed on the main thread.
            Device.InvokeOnMainThreadAsync(() => {
                PageViewModel.SwitchCameraCommand.Execute(null);
            });
        }
    }
}
