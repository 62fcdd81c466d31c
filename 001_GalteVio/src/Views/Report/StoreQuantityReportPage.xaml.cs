/*
 * Builds in code a store-quantity report screen: a themed navigation bar, a tappable point
 * selector, a two-option report-type radio group, from and to date rows, confirm and reset
 * buttons, and a two-column product list. The navigation bar binds to its own VMNavigationBar
 * instance. All other bindings resolve against the page's BindingContext, which is not set here.
 * Each product row comes from CreateProductItem through a BindableLayout fed by ProductList, and
 * pull-to-refresh reruns ConfirmCommand.
 */
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.NavigationBar;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Report
{
    public partial class StoreQuantityReportPage : ContentPage
    {
        private Grid gridNavBar;
        private RowDefinition statusBarRow;
        private RowDefinition navBarRow;
        private Button btnNavBarBack;
        private Label lblNavTitle;
        private DatePicker dtpFromDate;
        private DatePicker dtpToDate;

        /// <summary>
        /// Android gets 50 and other platforms 20; both action buttons use it as their corner
        /// radius.
        /// </summary>
        private static int PlatformCornerRadius => Device.RuntimePlatform == Device.Android ? 50 : 20;

        private static string FontIcon(BeldaNex.FontAwesomeIcon.EnumIcon icon)
        {
            // Evaluates the markup extension directly in code with a null service provider, since
            // no XAML parser supplies one here.
            return ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" }).ProvideValue(null);
        }

        private static BindingBase Translate(string key)
        {
            // Returns a binding rather than a string, so callers attach it with SetBinding instead
            // of assigning text.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } }
            };

            var navigationBarModel = new VMNavigationBar();
            navigationBarModel.BackButtonTapped += VMNavigationBar_BackButtonTapped;

            statusBarRow = new RowDefinition();
            statusBarRow.SetBinding(RowDefinition.HeightProperty, "StartusBarHeight");
            navBarRow = new RowDefinition();
            navBarRow.SetBinding(RowDefinition.HeightProperty, "NavigationBarHeight");

            gridNavBar = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = (Color)Application.Current.Resources["ThemeMainColor"],
                BindingContext = navigationBarModel,
                RowDefinitions = { statusBarRow, navBarRow },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } }
            };

            btnNavBarBack = new Button
            {
                Margin = 0, Padding = 0, BackgroundColor = Color.Transparent,
                FontFamily = FamilyFont.SolidStyle, FontSize = 18,
                Text = FontIcon(BeldaNex.FontAwesomeIcon.EnumIcon.ChevronLeft),
                TextColor = (Color)Application.Current.Resources["NavicationTextColor"],
                VerticalOptions = LayoutOptions.Center, WidthRequest = 45
            };
            btnNavBarBack.SetBinding(Button.CommandProperty, "BackButtonCommand");
            Grid.SetRow(btnNavBarBack, 1);
            Grid.SetColumn(btnNavBarBack, 0);
            gridNavBar.Children.Add(btnNavBarBack);

            lblNavTitle = new Label
            {
                TextColor = (Color)Application.Current.Resources["NavicationTextColor"], FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, 0), FontSize = 16, VerticalOptions = LayoutOptions.Center,
                MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation
            };
            lblNavTitle.SetBinding(Label.TextProperty, Translate("StoreQuantityReportFeature"));
            Grid.SetRow(lblNavTitle, 1);
            Grid.SetColumn(lblNavTitle, 1);
            gridNavBar.Children.Add(lblNavTitle);

            rootGrid.Children.Add(gridNavBar);

            var bodyLayout = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            Grid.SetRow(bodyLayout, 1);

            var pointGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 50 } },
                Margin = new Thickness(10, 10, 10, 10)
            };
            var pointTap = new TapGestureRecognizer();
            pointTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenTruePointSelectCommand");
            var pointBorder = new Xamarin.Forms.Shapes.Rectangle
            {
                Stroke = new BrushTypeConverter().ConvertFromInvariantString("#37beff") as Brush, StrokeThickness = 1, RadiusX = 5, RadiusY = 5,
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill
            };
            pointBorder.GestureRecognizers.Add(pointTap);
            Grid.SetRow(pointBorder, 0);
            Grid.SetColumn(pointBorder, 0);
            Grid.SetColumnSpan(pointBorder, 2);
            pointGrid.Children.Add(pointBorder);

            var pointLabel = new Label
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 14, FontAttributes = FontAttributes.Bold, TextColor = new Color(0, 0, 0, 1),
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(15), InputTransparent = true
            };
            pointLabel.SetBinding(Label.TextProperty, "TruePointSelectedText");
            Grid.SetRow(pointLabel, 0);
            Grid.SetColumn(pointLabel, 0);
            pointGrid.Children.Add(pointLabel);

            var pointIcon = new Label
            {
                FontFamily = FamilyFont.RegularStyle, FontSize = 14,
                Text = FontIcon(BeldaNex.FontAwesomeIcon.EnumIcon.ChevronDown),
                TextColor = Color.DarkGray, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10), InputTransparent = true
            };
            Grid.SetRow(pointIcon, 0);
            Grid.SetColumn(pointIcon, 1);
            pointGrid.Children.Add(pointIcon);
            bodyLayout.Children.Add(pointGrid);

            var reportTypeGrid = new Grid { Margin = new Thickness(10, 0, 10, 10) };
            RadioButtonGroup.SetGroupName(reportTypeGrid, "radgType");
            reportTypeGrid.SetBinding(RadioButtonGroup.SelectedValueProperty, "ReportType");

            var stockRadio = new RadioButton
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 18, FontAttributes = FontAttributes.Bold,
                Content = "Tồn kho", Value = "0", HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(stockRadio, 0);
            reportTypeGrid.Children.Add(stockRadio);

            var exportRadio = new RadioButton
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 18, FontAttributes = FontAttributes.Bold,
                Content = "Xuất kho", Value = "1", HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(exportRadio, 1);
            reportTypeGrid.Children.Add(exportRadio);
            bodyLayout.Children.Add(reportTypeGrid);

            var fromDateGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition { Width = 90 }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 50 } },
                Margin = new Thickness(10, 0, 10, 10)
            };
            var fromDateTap = new TapGestureRecognizer();
            fromDateTap.Tapped += TapGestureRecognizer_Tapped;
            var fromDateBorder = new Xamarin.Forms.Shapes.Rectangle
            {
                Stroke = new BrushTypeConverter().ConvertFromInvariantString("#37beff") as Brush, StrokeThickness = 1, RadiusX = 5, RadiusY = 5,
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill
            };
            fromDateBorder.GestureRecognizers.Add(fromDateTap);
            Grid.SetRow(fromDateBorder, 0);
            Grid.SetColumn(fromDateBorder, 0);
            Grid.SetColumnSpan(fromDateBorder, 3);
            fromDateGrid.Children.Add(fromDateBorder);

            var fromDateTitle = new Label
            {
                FontFamily = FamilyFont.RobotoRegular, FontSize = 16, FontAttributes = FontAttributes.None,
                TextColor = Color.FromRgb(55, 190, 255), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 15, 0, 15), InputTransparent = true
            };
            fromDateTitle.SetBinding(Label.TextProperty, Translate("FromDateTitle"));
            Grid.SetRow(fromDateTitle, 0);
            Grid.SetColumn(fromDateTitle, 0);
            fromDateGrid.Children.Add(fromDateTitle);

            var fromDateLabel = new Label
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = new Color(0, 0, 0, 1),
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(15), InputTransparent = true
            };
            fromDateLabel.SetBinding(Label.TextProperty, "FromDateText");
            Grid.SetRow(fromDateLabel, 0);
            Grid.SetColumn(fromDateLabel, 1);
            fromDateGrid.Children.Add(fromDateLabel);

            dtpFromDate = new DatePicker { FontFamily = FamilyFont.RobotoBold, FontSize = 16, FontAttributes = FontAttributes.Bold, IsVisible = false };
            dtpFromDate.SetBinding(DatePicker.DateProperty, "FromDate");
            Grid.SetRow(dtpFromDate, 0);
            Grid.SetColumn(dtpFromDate, 0);
            Grid.SetColumnSpan(dtpFromDate, 3);
            fromDateGrid.Children.Add(dtpFromDate);

            var fromDateIcon = new Label
            {
                FontFamily = FamilyFont.RegularStyle, FontSize = 14,
                Text = FontIcon(BeldaNex.FontAwesomeIcon.EnumIcon.Calendar),
                TextColor = Color.DarkGray, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10), InputTransparent = true
            };
            Grid.SetRow(fromDateIcon, 0);
            Grid.SetColumn(fromDateIcon, 2);
            fromDateGrid.Children.Add(fromDateIcon);
            bodyLayout.Children.Add(fromDateGrid);

            var toDateGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition { Width = 90 }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 50 } },
                Margin = new Thickness(10, 0, 10, 10)
            };
            var toDateTap = new TapGestureRecognizer();
            toDateTap.Tapped += TapGestureRecognizer_Tapped_1;
            var toDateBorder = new Xamarin.Forms.Shapes.Rectangle
            {
                Stroke = new BrushTypeConverter().ConvertFromInvariantString("#37beff") as Brush, StrokeThickness = 1, RadiusX = 5, RadiusY = 5,
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill
            };
            toDateBorder.GestureRecognizers.Add(toDateTap);
            Grid.SetRow(toDateBorder, 0);
            Grid.SetColumn(toDateBorder, 0);
            Grid.SetColumnSpan(toDateBorder, 3);
            toDateGrid.Children.Add(toDateBorder);

            var toDateTitle = new Label
            {
                FontFamily = FamilyFont.RobotoRegular, FontSize = 16, FontAttributes = FontAttributes.None,
                TextColor = Color.FromRgb(55, 190, 255), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 15, 0, 15), InputTransparent = true
            };
            toDateTitle.SetBinding(Label.TextProperty, Translate("ToDateTitle"));
            Grid.SetRow(toDateTitle, 0);
            Grid.SetColumn(toDateTitle, 0);
            toDateGrid.Children.Add(toDateTitle);

            var toDateLabel = new Label
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = new Color(0, 0, 0, 1),
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(15), InputTransparent = true
            };
            toDateLabel.SetBinding(Label.TextProperty, "ToDateText");
            Grid.SetRow(toDateLabel, 0);
            Grid.SetColumn(toDateLabel, 1);
            toDateGrid.Children.Add(toDateLabel);

            dtpToDate = new DatePicker { FontFamily = FamilyFont.RobotoBold, FontSize = 16, FontAttributes = FontAttributes.Bold, IsVisible = false };
            dtpToDate.SetBinding(DatePicker.DateProperty, "ToDate");
            Grid.SetRow(dtpToDate, 0);
            Grid.SetColumn(dtpToDate, 0);
            Grid.SetColumnSpan(dtpToDate, 3);
            toDateGrid.Children.Add(dtpToDate);

            var toDateIcon = new Label
            {
                FontFamily = FamilyFont.RegularStyle, FontSize = 14,
                Text = FontIcon(BeldaNex.FontAwesomeIcon.EnumIcon.Calendar),
                TextColor = Color.DarkGray, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10), InputTransparent = true
            };
            Grid.SetRow(toDateIcon, 0);
            Grid.SetColumn(toDateIcon, 2);
            toDateGrid.Children.Add(toDateIcon);
            bodyLayout.Children.Add(toDateGrid);

            var buttonGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Margin = new Thickness(10, 0, 10, 0),
                VerticalOptions = LayoutOptions.Start
            };

            var confirmButton = new Button
            {
                TextColor = Color.White, FontSize = 14, FontFamily = FamilyFont.RobotoBold, FontAttributes = FontAttributes.Bold,
                BackgroundColor = (Color)Application.Current.Resources["ThemeMainColor"], BorderWidth = 0.5,
                BorderColor = (Color)Application.Current.Resources["ThemeMainColor"], CornerRadius = PlatformCornerRadius, HeightRequest = 30
            };
            confirmButton.SetBinding(Button.TextProperty, Translate("ConfirmButton"));
            confirmButton.SetBinding(Button.CommandProperty, "ConfirmCommand");
            buttonGrid.Children.Add(confirmButton);

            var todayButton = new Button
            {
                TextColor = Color.SeaGreen, FontSize = 14, FontFamily = FamilyFont.LightStyle, FontAttributes = FontAttributes.None,
                BackgroundColor = Color.White, BorderWidth = 1, BorderColor = Color.LightGreen,
                CornerRadius = PlatformCornerRadius, Padding = new Thickness(10, 0)
            };
            todayButton.SetBinding(Button.TextProperty, Translate("TodayButton"));
            todayButton.SetBinding(Button.CommandProperty, "ResetParamCommand");
            Grid.SetColumn(todayButton, 1);
            buttonGrid.Children.Add(todayButton);
            bodyLayout.Children.Add(buttonGrid);

            var headerGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = 35 } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 80 } },
                BackgroundColor = Color.FromRgb(246, 246, 246),
                Margin = new Thickness(0, 15, 0, 0)
            };

            var nameHeader = new Label
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 14, FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center
            };
            nameHeader.SetBinding(Label.TextProperty, Translate("NameTitle"));
            Grid.SetColumn(nameHeader, 0);
            headerGrid.Children.Add(nameHeader);

            var quantityHeader = new Label
            {
                FontFamily = FamilyFont.RobotoBold, FontSize = 14, FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(10, 0)
            };
            quantityHeader.SetBinding(Label.TextProperty, Translate("QuantityTitle"));
            Grid.SetColumn(quantityHeader, 1);
            headerGrid.Children.Add(quantityHeader);
            bodyLayout.Children.Add(headerGrid);

            var productRefreshView = new RefreshView();
            productRefreshView.SetBinding(RefreshView.CommandProperty, "ConfirmCommand");
            productRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefresingProductList");

            var productScrollView = new ScrollView { Margin = new Thickness(0, 0, 0, 10) };
            productScrollView.SetBinding(BindingContextProperty, "ProductList");

            var productListLayout = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            productListLayout.SetBinding(BindableLayout.ItemsSourceProperty, ".");
            BindableLayout.SetItemTemplate(productListLayout, new DataTemplate(CreateProductItem));

            productScrollView.Content = productListLayout;
            productRefreshView.Content = productScrollView;
            bodyLayout.Children.Add(productRefreshView);

            rootGrid.Children.Add(bodyLayout);
            Content = rootGrid;
        }

        /// <summary>
        /// Produces one list row: a 35-unit row with Title and Value, then a 1-unit separator. Its
        /// BindingContext is a single ProductList element.
        /// </summary>
        private static Grid CreateProductItem()
        {
            var nameLabel = new Label
            {
                FontFamily = FamilyFont.RobotoRegular,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(10, 0),
                VerticalTextAlignment = TextAlignment.Center, MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation
            };
            nameLabel.SetBinding(Label.TextProperty, "Title");

            var quantityLabel = new Label
            {
                FontSize = 14, FontFamily = FamilyFont.RobotoBold, FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(10, 0)
            };
            quantityLabel.SetBinding(Label.TextProperty, "Value");
            Grid.SetColumn(quantityLabel, 1);

            var rowGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 80 } },
                RowDefinitions = { new RowDefinition { Height = 35 } },
                Children = { nameLabel, quantityLabel }
            };
            // The outer grid has two star columns, so without this span the row would fill only
            // half the width.
            Grid.SetRow(rowGrid, 0);
            Grid.SetColumn(rowGrid, 0);
            Grid.SetColumnSpan(rowGrid, 2);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromRgb(144, 144, 144),
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);

            return new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } },
                RowDefinitions = { new RowDefinition { Height = 35 }, new RowDefinition { Height = 1 } },
                Children = { rowGrid, separator }
            };
        }
    }
}
