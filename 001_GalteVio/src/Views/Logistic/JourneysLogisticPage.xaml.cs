/*
 * Builds a logistics journey screen entirely in code, with a custom navigation bar above a rounded
 * card that lists three fixed timeline steps. The page takes a VMJourneysLogistic context, while
 * the navigation bar grid carries its own VMNavigationBar context, which supplies its two bound
 * row heights. Each step comes from CreateJourneyStep. ThemeColor reads colors from application
 * resources, and IconText turns icon values into glyph text; both run while the tree is being
 * built.
 */
using System;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.Logistic;
using GalteVio.ViewModels.NavigationBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EnumIcon = BeldaNex.FontAwesomeIcon.EnumIcon;

namespace GalteVio.Views.Logistic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneysLogisticPage : ContentPage
    {
        public JourneysLogisticPage()
        {
            // Calls the private builder below, which creates the whole visual tree in code.
            InitializeComponent();
        }

        /// <summary>
        /// Root row 0 is Auto so the bar takes its natural height, and row 1 is Star so the card
        /// fills the rest of the screen.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;
            BindingContext = new VMJourneysLogistic();

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Navigation bar
            gridNavBar = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = ThemeColor("ThemeMainColor"),
                BindingContext = new VMNavigationBar()
            };

            statusBarRow = new RowDefinition();
            statusBarRow.SetBinding(RowDefinition.HeightProperty, new Binding("StartusBarHeight"));
            gridNavBar.RowDefinitions.Add(statusBarRow);

            navBarRow = new RowDefinition();
            navBarRow.SetBinding(RowDefinition.HeightProperty, new Binding("NavigationBarHeight"));
            gridNavBar.RowDefinitions.Add(navBarRow);

            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridNavBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            btnNavBarBack = new Button
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                FontFamily = FamilyFont.SolidStyle,
                FontSize = 18,
                Text = IconText(EnumIcon.ChevronLeft),
                TextColor = ThemeColor("NavicationTextColor"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 45
            };
            btnNavBarBack.Clicked += btnNavBarBack_Clicked;
            Grid.SetRow(btnNavBarBack, 1);
            Grid.SetColumn(btnNavBarBack, 0);
            gridNavBar.Children.Add(btnNavBarBack);

            lblNavTitle = new Label
            {
                TextColor = ThemeColor("NavicationTextColor"),
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 16,
                Text = "Hành trình",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblNavTitle, 1);
            Grid.SetColumn(lblNavTitle, 1);
            gridNavBar.Children.Add(lblNavTitle);

            rootGrid.Children.Add(gridNavBar);

            // Journey timeline
            var journeyList = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 0)
            };
            journeyList.Children.Add(CreateJourneyStep("Kho A", "Nhập hàng", "15", "Mang hàng từ A đến kho B,C"));
            journeyList.Children.Add(CreateJourneyStep("Kho B", "Xuất hàng", "7", "Đã chuyển hàng cho kho B"));
            journeyList.Children.Add(CreateJourneyStep("Kho C", "Xuất hàng", "8", "Đã chuyển hàng cho kho C"));

            var contentFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 20f,
                Padding = new Thickness(15, 30, 15, 15),
                Content = journeyList
            };
            Grid.SetRow(contentFrame, 1);
            rootGrid.Children.Add(contentFrame);

            Content = rootGrid;
        }

        /// <summary>
        /// Each step has a fixed 50-unit column for the timeline and a star column for details. It
        /// has one Auto row, so its height follows the details. Because the outer StackLayout has
        /// Spacing 0, the vertically filling lines of consecutive steps join into one continuous
        /// line.
        /// </summary>
        private static Grid CreateJourneyStep(string warehouse, string action, string quantity, string description)
        {
            var stepGrid = new Grid { VerticalOptions = LayoutOptions.Start };
            stepGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            stepGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            stepGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var timeline = new BoxView
            {
                WidthRequest = 2,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.FromRgb(3, 79, 247)
            };
            Grid.SetColumn(timeline, 0);
            stepGrid.Children.Add(timeline);

            // No row or column is set, so this marker defaults to cell 0,0 and is drawn centered
            // over the line.
            stepGrid.Children.Add(new Label
            {
                Text = "Check",
                TextColor = ThemeColor("ThemeMainColor"),
                HorizontalOptions = LayoutOptions.Center
            });

            // The 20-unit bottom margin spaces the steps apart while the timeline keeps running
            // through that gap.
            var details = new StackLayout { Margin = new Thickness(0, 0, 0, 20) };
            Grid.SetColumn(details, 1);

            // Date, time slot and arrow
            var scheduleRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            // StartAndExpand takes the spare width, which pushes the time slot and the arrow to
            // the right edge.
            scheduleRow.Children.Add(new Label
            {
                Text = "22/12/2020",
                TextColor = ThemeColor("ThemeTextColor"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            scheduleRow.Children.Add(new Label
            {
                Text = "7h30 - 8h30",
                TextColor = ThemeColor("ThemeTextColor"),
                HorizontalOptions = LayoutOptions.End
            });
            scheduleRow.Children.Add(new Label
            {
                Text = IconText(EnumIcon.ChevronRight),
                TextColor = ThemeColor("ThemeMainColor"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                FontFamily = FamilyFont.SolidStyle,
                FontSize = 18
            });
            details.Children.Add(scheduleRow);

            // Warehouse and action badge
            var warehouseRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 15, 0)
            };
            warehouseRow.Children.Add(new Label
            {
                Text = warehouse,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = ThemeColor("ThemeTextColor")
            });
            warehouseRow.Children.Add(new Frame
            {
                Padding = new Thickness(5),
                CornerRadius = 10f,
                Content = new Label
                {
                    Text = action,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = ThemeColor("ThemeTextColor")
                }
            });
            details.Children.Add(warehouseRow);

            // Parcel count
            var quantityRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 15, 0)
            };
            quantityRow.Children.Add(new Label
            {
                Text = "Số lượng kiện",
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = ThemeColor("ThemeTextColor")
            });
            quantityRow.Children.Add(new Label
            {
                Text = quantity,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = ThemeColor("ThemeMainColor")
            });
            details.Children.Add(quantityRow);

            // Description
            var descriptionText = new FormattedString();
            // The prefix span clears its font attributes so it stays regular. The description span
            // sets none, so it takes the label's bold.
            descriptionText.Spans.Add(new Span
            {
                Text = "Mô tả: ",
                FontAttributes = FontAttributes.None,
                TextColor = ThemeColor("ThemeTextColor")
            });
            descriptionText.Spans.Add(new Span
            {
                Text = description,
                TextColor = Color.Green
            });
            details.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                FormattedText = descriptionText
            });

            stepGrid.Children.Add(details);
            return stepGrid;
        }

        private static Color ThemeColor(string key)
        {
            // A missing key makes the resource indexer throw, and a value that is not a Color
            // fails the cast.
            return (Color)Application.Current.Resources[key];
        }

        private static string IconText(EnumIcon icon)
        {
            // "{0}" is the format pattern the icon glyph is placed into. ProvideValue is called
            // with a null service provider, so this depends on the markup not using one.
            var markup = new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" };
            return ((IMarkupExtension<string>)markup).ProvideValue(null);
        }
    }
}
