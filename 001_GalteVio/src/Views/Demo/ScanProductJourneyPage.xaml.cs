/*
 * A product-scanning page that binds to a VMScanProductJourney view model and switches between a
 * barcode scan stage and an NFC scan stage. Taps flip the view model's visibility flags, swap the
 * stage icon, and start or stop NFC listening on a background task. Barcode results have their
 * tabs removed and are passed to the view model for a product lookup. The ClosePage event forwards
 * subscriptions to the view model's StopShowing event. Back presses run the view model's close
 * command and clear open popups instead of navigating back.
 */
using GalteVio.Common.Markups;
using GalteVio.ViewModels.Demo;
using GalteVio.ViewModels.NavigationBar;
using Plugin.NFC;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Demo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanProductJourneyPage : ContentPage
    {
        public VMScanProductJourney PageViewModel;

        /// <summary>
        /// Handlers attach to whatever PageViewModel holds at that moment, so reassigning this
        /// public field later leaves earlier subscribers on the old instance.
        /// </summary>
        public event EventHandler ClosePage
        {
            add { PageViewModel.StopShowing += value; }
            remove { PageViewModel.StopShowing -= value; }
        }
        public ScanProductJourneyPage()
        {
            // The view model is created and bound before InitializeComponent, so XAML bindings
            // find their source when the page loads.
            PageViewModel = new VMScanProductJourney();
            BindingContext = PageViewModel;
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The flag and icon changes are queued onto the main thread because they update bound
            // UI state.
            Device.BeginInvokeOnMainThread(() =>
            {
                // From the barcode stage, the switch to NFC happens only when NFC is supported,
                // available and enabled; otherwise an alert is shown and the stage does not
                // change.
                if (PageViewModel.ShowScanStageBarCode)
                {
                    if (CrossNFC.IsSupported && CrossNFC.Current.IsAvailable)
                    {
                        if (CrossNFC.Current.IsEnabled)
                        {
                            PageViewModel.ShowScanStageBarCode = false;
                            PageViewModel.ShowScanStage = true;
                            PageViewModel.ShowResult = false;
                            IconChanged.Source = ImageSource.FromResource("GalteVio.Resources.Images.qr_code_icon.jpg", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);

                            // Listening starts on a background task that is not awaited, so the
                            // stage switch shows at once.
                            Task.Run(() =>
                            {
                                CrossNFC.Current.StartListening();
                            });
                        }
                        else
                        {
                            Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn chưa bật kết nối NFC, vui long vào cài đặt điện thoại để bật", "Đóng");
                        }
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayAlert("Thông báo", "Thiết bị của bạn không hỗ trợ kết nối NFC", "Đóng");
                    }
                }
                else
                {
                    // From any other state, including the NFC stage or a result, the page returns
                    // to barcode scanning and NFC listening is stopped.
                    PageViewModel.ShowScanStageBarCode = true;
                    PageViewModel.ShowScanStage = false;
                    PageViewModel.ShowResult = false;
                    IconChanged.Source = ImageSource.FromResource("GalteVio.Resources.Images.NFC_CARDHAND.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);
                    Task.Run(() =>
                    {
                        CrossNFC.Current.StopListening();
                    });

                }
            });
        }

        private void scanView_OnScanResult(ZXing.Result result)
        {
            // Tabs are stripped before the lookup, so "AB\t12" is sent as "AB12".
            PageViewModel.RequestProductDetailString(result.Text.Replace("\t", ""));
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.StopShowingCommand?.Execute(this);
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // The popups are closed without awaiting the task, and the back press is not
                // delayed.
                PopupNavigation.Instance.PopAllAsync();
            }
            // Returning true consumes the back press, so the page closes only through the view
            // model's command.
            return true;
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.DisplayAlert("Mô tả", PageViewModel.ProductDescription, "Đóng");
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            
            Uri uri = new Uri("http://brand.example");
            await OpenBrowser(uri);
        }

        public async Task OpenBrowser(Uri uri)
        {
            try
            {
                // SystemPreferred lets the platform choose an in-app browser view where one is
                // available.
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch
            {
                // An unexpected error occured. No browser may be installed on the device.
            }
        }
    }
}
