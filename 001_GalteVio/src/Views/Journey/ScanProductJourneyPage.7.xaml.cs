/*
 * Shows the outcome of a product scan. The constructor connects the embedded DetailView's
 * child-tap and close commands to the page's view model and sends an analytics event. It then
 * loads RF tag data into DetailView. When the search result has records, it also replaces
 * DetailView's product area with a scrollable view of the first record and a list of that record's
 * child products. BindingContext is cast to ScanProductJourneyPageViewModel whenever those
 * commands run, so it must be that type by then. Each time the page appears it logs a screen view
 * and hides the navigation bar, and the system back button is consumed.
 */
using Newtonsoft.Json;
using BeldaNex;
using GalteVio.Common.Configs;
using GalteVio.Common.Helpers;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.Journey;
using PartInfoREST;
using System.Collections.Generic;
using System.Linq;
using ViewModelsAPI.Products;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanProductJourneyPage : ContentPage
    {
        /// <summary>
        /// Search result given by the caller; the constructor reads its TraiNgheData list to build
        /// the analytics payload and the product view.
        /// </summary>
        SearchProductVM searchProductVM;

        /// <summary>
        /// Both flags are passed unchanged to DetailView.LoadRFTag.
        /// </summary>
        bool isScanRF;
        bool isGetDetailData;

        public ScanProductJourneyPage(SearchProductVM searchProductVM, bool isScanRF, bool isGetDetailData)
        {
            InitializeComponent();
            // These commands are assigned after InitializeComponent because DetailView only exists
            // once the XAML is loaded. The cast happens at tap time, not here.
            DetailView.TapChildProductCommand = new Command<MainSupportedRFtagREST>((itemSelected) => {
                ((ScanProductJourneyPageViewModel)BindingContext).TapChildProduct(itemSelected);
            });
            DetailView.CloseProductCommand = new Command(() => {
                ((ScanProductJourneyPageViewModel)BindingContext).CloseProduct();
            });
            this.searchProductVM = searchProductVM;
            this.isScanRF = isScanRF;
            this.isGetDetailData = isGetDetailData;
            // Local factory for the child-product row template. The lambda inside runs once for
            // each row the ListView creates, so every row gets its own layout and bindings.
            DataTemplate LoadDataTemplate()
            {
                return new DataTemplate(() =>
                {
                    StackLayout mainStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill,
                        Padding = new Thickness(15, 10, 15, 10),
                    };
                    // The source is the page itself, so the command resolves through the page's
                    // BindingContext rather than the row's list item.
                    mainStackLayout.SetBinding(TouchEffect.CommandProperty, new Binding
                    {
                        Source = this,
                        Path = "BindingContext.TapChildProductCommand"
                    });
                    // This binding has no source, so it uses the row's list item. The tapped
                    // item's RFID is what the command receives.
                    mainStackLayout.SetBinding(TouchEffect.CommandParameterProperty, new Binding
                    {
                        Path = "RFID",
                    });
                    // The row number is the bound STT followed by a literal period; an STT of 3
                    // shows as "3.".
                    Span spanSTT = new Span();
                    spanSTT.SetBinding(Span.TextProperty, new Binding
                    {
                        Path = "STT",
                    });
                    // InputTransparent on each label lets touches pass through to the StackLayout,
                    // whose TouchEffect handles the tap.
                    Label txtSTT = new Label
                    {
                        Style = (Style)Application.Current.Resources["Content"],
                        TextColor = Color.DodgerBlue,
                        HorizontalOptions = LayoutOptions.Start,
                        FormattedText = new FormattedString
                        {
                            Spans =
                            {
                                spanSTT,
                                new Span { Text = "." },
                            }
                        },
                        InputTransparent = true,
                    };
                    mainStackLayout.Children.Add(txtSTT);
                    Label txtTenSanPham = new Label
                    {
                        Style = (Style)Application.Current.Resources["Content"],
                        TextColor = Color.DodgerBlue,
                        TextDecorations = TextDecorations.Underline,
                        HorizontalOptions = LayoutOptions.Start,
                        InputTransparent = true,
                    };
                    txtTenSanPham.SetBinding(Label.TextProperty, new Binding
                    {
                        Path = "TenSanPham",
                    });
                    mainStackLayout.Children.Add(txtTenSanPham);
                    // The markup extension is called directly in code to get the chevron glyph as
                    // a string. EndAndExpand pushes it to the right edge of the row.
                    Label txtArrow = new Label
                    {
                        Text = new PlatformAwesomeFontIconMarkup
                        {
                            Icon = FontAwesomeIcon.EnumIcon.ChevronRight,
                            Text = "{0}",
                        }
                        .ProvideValue(null) as string,
                        FontFamily = FamilyFont.RegularStyle,
                        FontSize = 12,
                        TextColor = (Color)Application.Current.Resources["LightRedColor"],
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        InputTransparent = true
                    };
                    mainStackLayout.Children.Add(txtArrow);
                    return mainStackLayout;
                });
            }
            // The null-conditional chain makes the result entry serialize to a trignuoc of null
            // when TraiNgheData is null or empty, instead of throwing.
            IDictionary<string, string> dataEventAnalytics = new Dictionary<string, string>
            {
                ["Nghiệp vụ"] = Common.Language.Analytics.ANALYTICS_1,
                ["Kết quả"] = JsonConvert.SerializeObject(new { trignuoc = searchProductVM.TraiNgheData?.FirstOrDefault()?.trignuoc })
            };
            CommonHelpers.EventTracking("Phân loại", dataEventAnalytics);
            // The first argument is null, and this runs whether or not there are records to show.
            DetailView.LoadRFTag(null, searchProductVM, isScanRF, isGetDetailData);
            // Requiring a non-empty list keeps the FirstOrDefault calls below from returning null
            // for lack of elements; the later .retailsale_quanlysanpham_list access depends on
            // this.
            if (searchProductVM.TraiNgheData != null && searchProductVM.TraiNgheData.Count > 0)
            {
                DetailView.ProductView = new ScrollView
                {
                    Orientation = ScrollOrientation.Vertical,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = 15,
                        Children =
                        {
                            CommonHelpers.ConvertDicToView(
                                searchProductVM.TraiNgheData.FirstOrDefault(),
                                DetailView.IdToMaSanPham,
                                DetailView.LoadImage,
                                DetailView.HyperLink,
                                DetailView.ShowAsterisk
                            ),
                            new StackLayout()
                            {
                                Children =
                                {
                                    new ListView
                                    {
                                        // The ListView sits inside a ScrollView, and its item
                                        // source is the first record's child product list.
                                        BackgroundColor = Color.FromHex(Constants.COLOR_WHITE),
                                        ItemsSource = searchProductVM.TraiNgheData.FirstOrDefault().retailsale_quanlysanpham_list,
                                        ItemTemplate = LoadDataTemplate(),
                                        AutomationId = "ListViewChildProduct",
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        SeparatorVisibility = SeparatorVisibility.None,
                                        Footer = new StackLayout
                                        {
                                            Padding = 15,
                                            Children =
                                            {
                                                new NavigationBarButtonCustom
                                                {
                                                    // This footer button calls the same CloseProduct as
                                                    // DetailView.CloseProductCommand. The command
                                                    // parameter is ignored.
                                                    Text = Common.Language.Product.TXT_BUTTON_CLOSE_PRODUCT,
                                                    TextColor = Color.White,
                                                    BackgroundColor = Color.FromHex(Constants.COLOR_PRIMARY),
                                                    VerticalOptions = LayoutOptions.End,
                                                    HorizontalOptions = LayoutOptions.Center,
                                                    Command = new Command((closePaymentButton) =>
                                                    {
                                                        ((ScanProductJourneyPageViewModel)BindingContext).CloseProduct();
                                                    })
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                };
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The screen is logged under its runtime type name, which is "ScanProductJourneyPage"
            // for this class.
            CommonHelpers.ScreenTracking(GetType().Name);
            // Done on every appearance rather than once, so the bar stays hidden when the user
            // returns to this page.
            NavigationPage.SetHasNavigationBar(this, false);
            CommonHelpers.ChangePlatformColor(false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the system back button does not
            // pop this page.
            return true;
        }
    }
}
