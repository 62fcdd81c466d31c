using System.Reflection;
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.NavigationBar;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace GalteVio.Views.Journey
{
    // The page has no XAML: this builds it into the names declared in ProductJourneyMainPage.xaml.cs,
    // bound to VMProductLatestJouney: nav bar with the NFC/QR switch, the NFC stage, the QR scanner,
    // the card of the latest journey record (map and journey buttons) and the ACT card.
    public partial class ProductJourneyMainPage
    {
        private void InitializeComponent()
        {
            CurrentPage = this;
            NavigationPage.SetHasNavigationBar(this, false);

            gridNavBar = new Grid { BackgroundColor = App.MainBackground, BindingContext = new VMNavigationBar() };
            statusBarRow = new RowDefinition();
            statusBarRow.SetBinding(RowDefinition.HeightProperty, "StartusBarHeight");
            navBarRow = new RowDefinition();
            navBarRow.SetBinding(RowDefinition.HeightProperty, "NavigationBarHeight");
            gridNavBar.RowDefinitions.Add(statusBarRow);
            gridNavBar.RowDefinitions.Add(navBarRow);
            btnNavBarBack = new Button { FontFamily = FamilyFont.SolidStyle, BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Start, Text = Icon(FontAwesomeIcon.EnumIcon.ChevronLeft) };
            btnNavBarBack.Clicked += btnNavBarBack_Clicked;
            IconChanged = new Image { WidthRequest = 32, HeightRequest = 32, HorizontalOptions = LayoutOptions.End, Source = ImageSource.FromResource("GalteVio.Resources.Images.qr_code_icon.jpg", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly) };
            var toggle = new TapGestureRecognizer();
            toggle.Tapped += TapGestureRecognizer_Tapped;
            IconChanged.GestureRecognizers.Add(toggle);
            gridNavBar.Children.Add(btnNavBarBack, 0, 1);
            gridNavBar.Children.Add(IconChanged, 0, 1);

            actCard = new Switch { HorizontalOptions = LayoutOptions.Center };
            actCard.SetBinding(Switch.IsToggledProperty, "ACTCardOn");
            actCard.SetBinding(IsVisibleProperty, "ShowButtonSelect");

            scanLogo = new Grid { Padding = new Thickness(20) };
            scanLogo.SetBinding(IsVisibleProperty, "ShowScanStage");
            scanLogo.Children.Add(Text(Translate("HowToScanTrueDataByNFC")));
            btnScan = new Button { IsVisible = false };
            btnScan.SetBinding(Button.TextProperty, Translate("ScanAgainButton"));
            btnScan.Clicked += btnScan_Clicked;

            scanView = new ZXingScannerView { HeightRequest = 300 };
            scanView.SetBinding(IsVisibleProperty, "ShowScanStageBarCode");
            scanView.SetBinding(ZXingScannerView.IsScanningProperty, "ShowScanStageBarCode");
            scanView.SetBinding(ZXingScannerView.IsAnalyzingProperty, "ShowScanStageBarCode");
            scanView.OnScanResult += scanView_OnScanResult;

            // the state image is bound first: reading it sets IsContent / IsNoContent
            var state = new Image { HeightRequest = 120 };
            state.SetBinding(Image.SourceProperty, "ThongTinHanhTrinh.imageSource");
            var record = new StackLayout { Children = { Text("ThongTinHanhTrinh.TenSanPham"), Text("ThongTinHanhTrinh.TrangThaiSanPham"), Text("ThongTinHanhTrinh.GTIN"), Text("ThongTinHanhTrinh.EPC"), Text("ThongTinHanhTrinh.ThongBao1"), Text("ThongTinHanhTrinh.ThongBao2"), Text("ThongTinHanhTrinh.ThoiGianGhiDuLieu"), Text("ThongTinHanhTrinh.SoLuongSanPhamDongGoi") } };
            record.Children[7].SetBinding(IsVisibleProperty, "ThongTinHanhTrinh.IsDongGoi");
            var productImage = new Image { HeightRequest = 200 };
            productImage.SetBinding(Image.SourceProperty, "ThongTinHanhTrinh.HinhAnhSanPham");
            record.Children.Insert(0, productImage);
            var map = new Button();
            map.SetBinding(Button.TextProperty, Translate("ViewMapJourney"));
            map.SetBinding(Button.CommandProperty, "PointMap");
            var journey = new Button();
            journey.SetBinding(Button.TextProperty, Translate("Lblue_Journey"));
            journey.SetBinding(Button.CommandProperty, "ProductJourney");
            record.Children.Add(map);
            record.Children.Add(journey);
            record.SetBinding(IsVisibleProperty, "ThongTinHanhTrinh.IsContent");
            var result = new StackLayout { Children = { state, record } };
            result.SetBinding(IsVisibleProperty, "ShowResult");

            var cardState = new Image { HeightRequest = 120 };
            cardState.SetBinding(Image.SourceProperty, "ThongTinTheACT.imageSource");
            var cardInfo = new StackLayout();
            cardInfo.SetBinding(BindableLayout.ItemsSourceProperty, "ThongTinTheACT.DuLieu");
            BindableLayout.SetItemTemplate(cardInfo, InfoItemTemplate);
            var cardImages = new StackLayout();
            cardImages.SetBinding(BindableLayout.ItemsSourceProperty, "ThongTinTheACT.HinhAnh");
            BindableLayout.SetItemTemplate(cardImages, ImageItemTemplate);
            var card = new StackLayout { Children = { cardState, Text("ThongTinTheACT.ThongBao"), cardInfo, cardImages } };
            card.SetBinding(IsVisibleProperty, "ShowCardResult");

            Content = new StackLayout { Spacing = 0, Children = { gridNavBar, new ScrollView { Content = new StackLayout { Children = { actCard, scanLogo, btnScan, scanView, result, card } } } } };
        }

        // the card-mode switch (ACTCardOn)
        private Switch actCard;

        private static Label Text(string path) => Text(new Binding(path));

        private static Label Text(BindingBase binding)
        {
            var label = new Label { HorizontalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, binding);
            return label;
        }

        private static BindingBase Translate(string key) => ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);

        private static string Icon(FontAwesomeIcon.EnumIcon icon) => ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" }).ProvideValue(null);
    }
}
