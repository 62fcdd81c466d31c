/*
 * Demo page that runs a barcode camera view: scanning starts only after a configured delay once
 * the page appears, stops when it disappears, and each result pauses the camera while the view
 * model handles the code, then resumes it.
 */
using GalteVio.Services;
using GalteVio.ViewModels.Demo;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace GalteVio.Views.Demo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanProductJourneyPage : ContentPage
    {
        ScanProductJourneyViewModel vm;
        /// <summary>
        /// Set on the first result only; that first result also disables the camera control, and
        /// nothing here resets it.
        /// </summary>
        bool scanned;
        public ScanProductJourneyPage()
        {
            InitializeComponent();
            BindingContext = vm = new ScanProductJourneyViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Task.Delay(Constants.DemoScanTimeSpan);

            PageCamera.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            PageCamera.IsScanning = false;
        }

        private void PageCamera_OnScanResult(ZXing.Result result)
        {
            if (!scanned)
            {
                PageCamera.IsEnabled = false;
                scanned = true;
            }
            // Analysis and scanning stop before the code is handled, so no further results arrive
            // meanwhile.
            PageCamera.IsAnalyzing = false;

            PageCamera.IsScanning = false;

            var code = result.Text;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await vm.Scanned(code);
                // Scanning resumes only after the view model's awaited handling has finished.
                PageCamera.IsScanning = true;
                PageCamera.IsAnalyzing = true;
            });
        }
    }
}
