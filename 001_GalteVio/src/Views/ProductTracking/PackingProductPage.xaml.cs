/*
 * Hosts a product-packing screen that builds its list rows in code, creates a view model for the
 * given packing type and binds the page to it. Both back paths run the view model's close command,
 * while QR scan results and camera-switch toggles are passed to the view model on the main thread.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.ViewModels.ProductDataTracking;
using static GalteVio.Enums.EnumList;

namespace GalteVio.Views.ProductTracking
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackingProductPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used by every handler below.
        /// </summary>
        VMProductPacking PageViewModel;

        public PackingProductPage(ChucNangXacNhanEnums PackingType)
        {
            InitializeComponent();            
            ListTagView.ItemTemplate = new DataTemplate(CreatePackingItemView);
            PageViewModel = new VMProductPacking(PackingType);
            BindingContext = PageViewModel;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {           
            PageViewModel.ClosePageCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);
            // Returning true stops the platform's default back navigation, so closing is left to
            // the close command.
            return true;
        }

        void qrScanner_OnScanResult(ZXing.Result result)
        {
            // The scan result is dispatched to the main thread before reaching the view model,
            // since the scanner callback is not guaranteed to run there.
            Device.InvokeOnMainThreadAsync(() =>
            {
                PageViewModel.RequestQRCodeTag(result.Text);
            });            
        }

        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                PageViewModel.SwitchCameraCommand.Execute(null);
            });
        }
    }
}
