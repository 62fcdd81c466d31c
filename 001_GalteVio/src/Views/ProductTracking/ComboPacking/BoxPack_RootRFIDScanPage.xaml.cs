/*
 * Runs the box-packing root RFID scan screen. It binds the page to the given view model and starts
 * NFC listening when the page is built. Both back buttons run the view model's PreviousCommand.
 * The scan button restarts NFC listening once NFC validation passes.
 */
using Plugin.NFC;
using System;
using GalteVio.ViewModels.ProductDataTracking;
using GalteVio.Common.Utils;

namespace GalteVio.Views.ProductTracking.ComboPacking
{
    public partial class BoxPack_RootRFIDScanPage : Xamarin.Forms.ContentPage
    {
        VMBoxPacking PageViewModel;
        public BoxPack_RootRFIDScanPage(VMBoxPacking PageViewModel)
        {

            // Kept in a field so both back handlers can reach PreviousCommand.
            this.PageViewModel = PageViewModel;
            this.InitializeComponent();
            this.BindingContext = this.PageViewModel;
            // Start listening to NFC Tags
            this.PageViewModel.StartNFC();
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            this.PageViewModel.PreviousCommand?.Execute(null);
        }
        protected override bool OnBackButtonPressed()
        {
            this.PageViewModel.PreviousCommand?.Execute(null);
            // Returning true blocks the default back navigation, so a null PreviousCommand leaves
            // the back button doing nothing.
            return true;
        }

        private void btnScan_Clicked(object sender, EventArgs e)
        {
            // Check to make sure NFC is enabled
            if (CommonMethods.ValidateNFC())
            {
                // Stop + Start again to make sure we have Listen permissions
                CrossNFC.Current.StopListening();
                // Stopping before starting resets any current listening session.
                CrossNFC.Current.StartListening();

                // UI
                btnScan.IsVisible = true;
            }
        }
    }
}
