namespace GalteVio.Views.Journey
{
    using FFImageLoading.Forms;
    using GalteVio.Common.Markups;
    using GalteVio.Common.Utils;
    using GalteVio.Models;
    using GalteVio.ViewModels.Journey;
    using Plugin.NFC;
    using System;
    using System.CodeDom.Compiler;
    using System.Reflection;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using ZXing.Net.Mobile.Forms;

    [XamlFilePath("Views/Journey/ProductJourneyMainPage.xaml")]
    public partial class ProductJourneyMainPage : ContentPage
    {
#pragma warning disable CS0649
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ContentPage CurrentPage;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid scanLogo;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Button btnScan;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ZXingScannerView scanView;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid gridNavBar;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private RowDefinition statusBarRow;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private RowDefinition navBarRow;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Button btnNavBarBack;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Image IconChanged;
#pragma warning restore CS0649

        private VMProductLatestJouney PageViewModel;

        private const string NfcMessageKey = "NFCMessageReceived_ProductJourneyMainPage";

        public ProductJourneyMainPage()
        {
            InitializeComponent();
            PageViewModel = new VMProductLatestJouney();
            BindingContext = PageViewModel;
        }

        protected override void OnAppearing()
        {
            if (CommonMethods.ValidateNFC())
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    btnScan.IsVisible = true;
                }
            }
            else
            {
                CommonMethods.ValidateCamera();
            }

            base.OnAppearing();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                PageViewModel.ShowResult = false;
                bool nfcReady = CrossNFC.IsSupported && CrossNFC.Current.IsAvailable;
                Assembly imageAssembly = typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly;

                if (PageViewModel.IsBarcodeScanning)
                {
                    if (!nfcReady)
                    {
                        Application.Current.MainPage.DisplayAlert(
                            App.translateMarkup.GetTranslate("MessageBoxNotification", null),
                            App.translateMarkup.GetTranslate("DeviceNotSupportNFCMessage", null),
                            App.translateMarkup.GetTranslate("CloseButton", null));
                        return;
                    }

                    PageViewModel.IsBarcodeScanning = false;

                    if (!CrossNFC.Current.IsEnabled)
                    {
                        Application.Current.MainPage.DisplayAlert(
                            App.translateMarkup.GetTranslate("MessageBoxNotification", null),
                            App.translateMarkup.GetTranslate("PleaseEnableNFCMessage", null),
                            App.translateMarkup.GetTranslate("CloseButton", null));
                        return;
                    }

                    PageViewModel.ShowScanStageBarCode = false;
                    PageViewModel.ShowScanStage = true;
                    IconChanged.Source = ImageSource.FromResource("GalteVio.Resources.Images.qr_code_icon.jpg", imageAssembly);
                    IconChanged.WidthRequest = 32;
                    IconChanged.HeightRequest = 32;
                    Task.Run(() =>
                    {
                        if (CommonMethods.ValidateNFC())
                        {
                            CrossNFC.Current.StartListening();
                        }
                    });
                    return;
                }

                PageViewModel.IsBarcodeScanning = true;
                PageViewModel.ShowScanStageBarCode = true;
                PageViewModel.ShowScanStage = false;

                if (nfcReady)
                {
                    IconChanged.Source = ImageSource.FromResource("GalteVio.Resources.Images.NFC_CARDHAND.png", imageAssembly);
                    IconChanged.WidthRequest = 40;
                    IconChanged.HeightRequest = 40;
                    Task.Run(() => CrossNFC.Current.StopListening());
                }
            });
        }

        private void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(PageViewModel, NfcMessageKey);
            scanView = null;
            Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(PageViewModel, NfcMessageKey);
            scanView = null;
            return base.OnBackButtonPressed();
        }

        private void scanView_OnScanResult(ZXing.Result result)
        {
            try
            {
                if (string.IsNullOrEmpty(result.Text))
                {
                    return;
                }

                PageViewModel.ShowScanStageBarCode = false;
                PageViewModel.StrStickID = result.Text;

                if (result.Text.Contains("productjourney.example/hanh-trinh-san-pham/"))
                {
                    PageViewModel.ShowScanStageBarCode = false;
                    string[] segments = result.Text.Split('/');
                    PageViewModel.StrStickID = segments[segments.Length - 1]?.Replace("\t", "");
                    PageViewModel.RequestdetailJoumey(PageViewModel.StrStickID, () => PageViewModel.ShowScanStageBarCode = true);
                }
                else
                {
                    PageViewModel.ShowScanStageBarCode = false;
                    PageViewModel.StrStickID = result.Text?.Replace("\t", "");
                    PageViewModel.RequestdetailJoumey(PageViewModel.StrStickID, () => PageViewModel.ShowScanStageBarCode = true);
                }
            }
            catch
            {
                PageViewModel.ShowScanStageBarCode = true;
            }
        }

        private void btnScan_Clicked(object sender, EventArgs e)
        {
            if (PageViewModel.IsBarcodeScanning)
            {
                PageViewModel.ShowScanStageBarCode = true;
                PageViewModel.ShowScanStage = false;
                PageViewModel.ShowResult = false;
                return;
            }

            if (CommonMethods.ValidateNFC())
            {
                PageViewModel.ShowScanStageBarCode = false;
                PageViewModel.ShowScanStage = true;
                PageViewModel.ShowResult = false;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    btnScan.IsVisible = true;
                }
            }
        }
    }
}
