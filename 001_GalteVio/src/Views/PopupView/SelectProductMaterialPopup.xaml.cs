/*
 * Builds a popup page in code with a themed navigation bar, a three-tab view of products,
 * materials and editable additional values, and a confirm button. Most controls bind to properties
 * and commands of the page's binding context. The navigation-bar grid instead binds to its own
 * navigation-bar view model, whose back event this page handles. The item templates receive the
 * page as their root.
 */
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Resources.Font;
using GalteVio.ViewModels;
using GalteVio.ViewModels.NavigationBar;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EnumIcon = BeldaNex.FontAwesomeIcon.EnumIcon;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProductMaterialPopup : PopupPage
    {
        /// <summary>
        /// Self-reference set first in InitializeComponent and used as the binding source for paths
        /// that start with "BindingContext."
        /// </summary>
        private SelectProductMaterialPopup PageView;
        private Grid gridNavBar;
        private RowDefinition statusBarRow;
        private RowDefinition navBarRow;
        private Button btnNavBarBack;
        private Label lblNavTitle;
        private SearchBarNoUnline searchBar;
        private ListView LvSanPham;
        private ListView LvNguyenLieu;
        private StackLayout UnitStack;
        private Button btnConfirm;

        public SelectProductMaterialPopup()
        {
            InitializeComponent();
        }

        private static Color ResourceColor(string key)
        {
            // The cast requires the resource stored under the key to be a Color.
            return (Color)Application.Current.Resources[key];
        }

        private static string FontIcon(EnumIcon icon)
        {
            var markup = new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" };
            // Evaluates the markup extension directly in code, with a null service provider.
            return ((IMarkupExtension<string>)markup).ProvideValue(null);
        }

        private static BindingBase Translate(string key)
        {
            var translate = new TranslateExtension { Text = key };
            // Returns a binding rather than a string, so the text can change when the binding
            // updates.
            return ((IMarkupExtension<BindingBase>)translate).ProvideValue(null);
        }

        private static TabViewItem CreateTabItem(string titleKey, View content)
        {
            var item = new TabViewItem();
            item.SetBinding(TabViewItem.TextProperty, Translate(titleKey));
            item.FontSizeSelected = 16d;
            item.TextColor = ResourceColor("ThemeTextColor");
            item.TextColorSelected = ResourceColor("LightRedColor");
            item.FontAttributes = FontAttributes.Bold;
            item.FontSize = 16d;
            item.Content = content;
            return item;
        }

        /// <summary>
        /// Builds the whole visual tree in code, so every layout or binding change must be made
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            PageView = this;

            var frame = new Frame
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                HasShadow = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                CascadeInputTransparent = false
            };
            frame.SetBinding(BindingContextProperty, ".");

            var rootStack = new StackLayout();
            Grid.SetRow(rootStack, 0);

            // Navigation bar
            var navigationBar = new VMNavigationBar();
            navigationBar.BackButtonTapped += VMNavigationBar_BackButtonTapped;

            gridNavBar = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = ResourceColor("ThemeMainColor"),
                BindingContext = navigationBar
            };
            statusBarRow = new RowDefinition { Height = new GridLength(0) };
            gridNavBar.RowDefinitions.Add(statusBarRow);
            navBarRow = new RowDefinition();
            navBarRow.SetBinding(RowDefinition.HeightProperty, "NavigationBarHeight");
            gridNavBar.RowDefinitions.Add(navBarRow);
            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            btnNavBarBack = new Button
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                BackgroundColor = Color.Transparent,
                FontFamily = FamilyFont.SolidStyle,
                FontSize = 18d,
                Text = FontIcon(EnumIcon.ChevronLeft),
                TextColor = ResourceColor("NavicationTextColor"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 45d
            };
            Grid.SetRow(btnNavBarBack, 1);
            Grid.SetColumn(btnNavBarBack, 0);
            btnNavBarBack.SetBinding(Button.CommandProperty, "BackButtonCommand");
            gridNavBar.Children.Add(btnNavBarBack);

            var titleGrid = new Grid();
            Grid.SetColumn(titleGrid, 1);
            Grid.SetRow(titleGrid, 1);
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            lblNavTitle = new Label
            {
                TextColor = ResourceColor("NavicationTextColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16d,
                Text = "",
                Margin = new Thickness(0d, 0d, 0d, 0d),
                VerticalOptions = LayoutOptions.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetColumn(lblNavTitle, 0);
            lblNavTitle.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsVisibleSearchButton", source: PageView));
            titleGrid.Children.Add(lblNavTitle);

            var searchButton = new Label
            {
                Text = FontIcon(EnumIcon.Search),
                FontFamily = FamilyFont.SolidStyle,
                FontSize = 20d,
                TextColor = Color.White,
                Padding = new Thickness(10d, 0d, 20d, 0d),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(searchButton, 1);
            searchButton.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsVisibleSearchButton", source: PageView));
            searchButton.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapSearchButtonCommand", source: PageView));
            titleGrid.Children.Add(searchButton);

            searchBar = new SearchBarNoUnline
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0d, 0d, 0d, 5d),
                FontFamily = FamilyFont.RobotoRegular,
                FontAttributes = FontAttributes.None,
                FontSize = 16d,
                PlaceholderColor = Color.FromHex("#D6D6D6")
            };
            Grid.SetColumn(searchBar, 0);
            Grid.SetColumnSpan(searchBar, 2);
            searchBar.SetValue(SearchBarNoUnline.TextColorProperty, Color.FromHex("#6E6E6E"));
            searchBar.SetBinding(SearchBar.PlaceholderProperty, Translate("SearchProductIngredientTitle"));
            searchBar.SetValue(SearchBarNoUnline.BorderWidthProperty, 1);
            searchBar.SetValue(SearchBarNoUnline.BorderColorProperty, Color.FromHex("#3E0000"));
            searchBar.SetValue(SearchBarNoUnline.BackgroundColorProperty, Color.Transparent);
            if (Device.RuntimePlatform == Device.Android)
            {
                searchBar.CornerRadius = 40f;
            }
            searchBar.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsVisibleSearchBar", source: PageView));
            searchBar.SetBinding(SearchBar.TextProperty, new Binding("BindingContext.SearchText", source: PageView));
            searchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding("BindingContext.SearchCommand", source: PageView));
            titleGrid.Children.Add(searchBar);

            gridNavBar.Children.Add(titleGrid);

            var saveButton = new Label
            {
                Text = FontIcon(EnumIcon.Save),
                FontFamily = FamilyFont.SolidStyle,
                FontSize = 20d,
                TextColor = Color.White,
                Padding = new Thickness(10d, 0d, 20d, 0d),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(saveButton, 1);
            Grid.SetColumn(saveButton, 2);
            saveButton.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.ConfirmCommand", source: PageView));
            gridNavBar.Children.Add(saveButton);

            rootStack.Children.Add(gridNavBar);

            // Tabs
            var contentStack = new StackLayout
            {
                Spacing = 0d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var tabView = new TabView
            {
                TabStripPlacement = TabStripPlacement.Top,
                TabStripBackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            LvSanPham = new ListView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SelectionMode = ListViewSelectionMode.Single,
                HasUnevenRows = true
            };
            LvSanPham.SetBinding(ListView.ItemsSourceProperty, "Products");
            LvSanPham.ItemTapped += ListView_ItemTapped;
            LvSanPham.SetBinding(ListView.SelectedItemProperty, new Binding("ProductSelectedItem", BindingMode.TwoWay));
            LvSanPham.ItemTemplate = new DataTemplate(new ProductItemTemplate { root = this }.LoadDataTemplate);
            tabView.TabItems.Add(CreateTabItem("ProductTitle", LvSanPham));

            LvNguyenLieu = new ListView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SelectionMode = ListViewSelectionMode.Single,
                HasUnevenRows = true
            };
            LvNguyenLieu.SetBinding(ListView.ItemsSourceProperty, "Materials");
            LvNguyenLieu.ItemTapped += ListView_ItemTapped_NL;
            LvNguyenLieu.SetBinding(ListView.SelectedItemProperty, new Binding("MaterialSelectedItem", BindingMode.TwoWay));
            LvNguyenLieu.ItemTemplate = new DataTemplate(new MaterialItemTemplate { root = this }.LoadDataTemplate);
            tabView.TabItems.Add(CreateTabItem("IngredientTitle", LvNguyenLieu));

            var additionalStack = new StackLayout();

            var addGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0d,
                Margin = new Thickness(30d, 0d)
            };
            addGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var addBackground = new BoxView
            {
                HeightRequest = 40d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new CornerRadius(8),
                Color = ResourceColor("DarkBlueColor")
            };
            addBackground.SetBinding(TouchEffect.CommandProperty, "AddNewAdditionalCommand");
            addGrid.Children.Add(addBackground);

            var addLabel = new Label
            {
                FontSize = 25d,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                InputTransparent = true,
                HeightRequest = 40d
            };
            var addText = new FormattedString();
            addText.Spans.Add(new Span
            {
                Text = FontIcon(EnumIcon.PlusCircle),
                FontFamily = FamilyFont.SolidStyle
            });
            addText.Spans.Add(new Span { Text = " " });
            var addTitleSpan = new Span
            {
                FontFamily = FamilyFont.RobotoBold,
                FontAttributes = FontAttributes.Bold
            };
            addTitleSpan.SetBinding(Span.TextProperty, Translate("AdditionalInfoTitle"));
            addText.Spans.Add(addTitleSpan);
            addLabel.FormattedText = addText;
            addGrid.Children.Add(addLabel);

            additionalStack.Children.Add(addGrid);

            additionalStack.Children.Add(new BoxView
            {
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Color = Color.Gray
            });

            var unitScroll = new ScrollView
            {
                Padding = new Thickness(20d, 10d, 0d, 20d),
                VerticalOptions = LayoutOptions.Fill
            };
            UnitStack = new StackLayout { Spacing = 10d };
            UnitStack.SetBinding(BindableLayout.ItemsSourceProperty, "ListAdditionalValueEditting");
            UnitStack.SetBinding(BindingContextProperty, ".");
            BindableLayout.SetItemTemplate(UnitStack, new DataTemplate(new AdditionalValueItemTemplate { root = this }.LoadDataTemplate));
            unitScroll.Content = UnitStack;
            additionalStack.Children.Add(unitScroll);

            tabView.TabItems.Add(CreateTabItem("AdditionalInfoTitle", additionalStack));

            contentStack.Children.Add(tabView);
            rootStack.Children.Add(contentStack);

            // Confirm button
            btnConfirm = new Button
            {
                FontFamily = FamilyFont.RobotoRegular,
                TextColor = Color.White,
                BackgroundColor = ResourceColor("ThemeMainColor"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 40d,
                Margin = new Thickness(10d, 5d, 10d, 10d)
            };
            btnConfirm.SetBinding(Button.TextProperty, Translate("ConfirmButton"));
            btnConfirm.SetBinding(Button.CommandProperty, "ConfirmCommand");
            rootStack.Children.Add(btnConfirm);

            frame.Content = rootStack;
            Content = frame;
        }
    }
}
