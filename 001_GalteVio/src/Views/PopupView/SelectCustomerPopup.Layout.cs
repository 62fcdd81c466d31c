/*
 * Builds the customer picker popup in code: a titled frame holding a bound search bar above a
 * three-tab view. The first two tabs list customers from the binding context's
 * TruePointHeThongList and CustomerList. Each of those tabs has a confirm button that is enabled
 * by IsEnableConfirm, and the second tab adds a create-customer button. The third tab only fires a
 * tap command. Commands bind through the page's BindingContext, so the view model must expose
 * them.
 */
using Rg.Plugins.Popup.Pages;
using ZXing.Client.Result;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using BeldaNex;
using GalteVio.Resources.Font;

namespace GalteVio.Views.PopupView
{
    public partial class SelectCustomerPopup : PopupPage
    {
        private void InitializeComponent()
        {
            PageView = this;

            var title = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = ResourceColor("ThemeMainColor"),
                Padding = new Thickness(15),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                FontSize = 20
            };
            title.SetBinding(Label.TextProperty, Translate("ReceiverTitle"));

            searchBar = new SearchBarNoUnline
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 5),
                FontFamily = FamilyFont.RobotoRegular,
                FontAttributes = FontAttributes.None,
                FontSize = 16,
                PlaceholderColor = Color.FromRgb(214, 214, 214)
            };
            searchBar.SetValue(SearchBarNoUnline.TextColorProperty, Color.FromRgb(110, 110, 110));
            searchBar.SetBinding(SearchBar.PlaceholderProperty, Translate("SearchPlaceHolder"));
            searchBar.SetValue(SearchBarNoUnline.BorderWidthProperty, 0);
            searchBar.SetValue(SearchBarNoUnline.BorderColorProperty, Color.Transparent);
            searchBar.SetValue(SearchBarNoUnline.BackgroundColorProperty, Color.Transparent);
            searchBar.CornerRadius = OnPlatformValue(40f, 40f);
            searchBar.SetBinding(SearchBar.TextProperty, "SearchText");

            var searchDivider = new BoxView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 0.5,
                Color = ResourceColor("ThemeMainColor")
            };

            tabView = new TabView
            {
                TabStripPlacement = TabStripPlacement.Top,
                TabStripBackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Customers already in the system
            var systemTab = new TabViewItem
            {
                FontSizeSelected = 14,
                TextColor = ResourceColor("ThemeTextColor"),
                FontAttributes = FontAttributes.Bold,
                TextColorSelected = ResourceColor("LightRedColor"),
                FontSize = 14,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            systemTab.SetBinding(TabViewItem.TextProperty, Translate("InSystemReceiverTitle"));

            LvHeThong = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Fill
            };
            LvHeThong.SetBinding(ListView.ItemsSourceProperty, "TruePointHeThongList");
            var systemItemTemplate = new SystemCustomerItemTemplate { root = this };
            LvHeThong.ItemTemplate = new DataTemplate(systemItemTemplate.LoadDataTemplate);

            var systemDivider = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 0.5,
                Color = Color.FromRgb(234, 234, 234)
            };

            var systemConfirmButton = CreateConfirmButton(new Thickness(30, 20, 30, 15));

            var systemContent = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Fill
            };
            systemContent.Children.Add(LvHeThong);
            systemContent.Children.Add(systemDivider);
            systemContent.Children.Add(systemConfirmButton);
            systemTab.Content = systemContent;
            tabView.TabItems.Add(systemTab);

            // Regular customers
            var loyalTab = new TabViewItem
            {
                FontSizeSelected = 14,
                TextColor = ResourceColor("ThemeTextColor"),
                TextColorSelected = ResourceColor("LightRedColor"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            loyalTab.SetBinding(TabViewItem.TextProperty, Translate("LoyalCustomerReceiverTitle"));

            LvKhachQuen = new CollectionView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                SelectionMode = SelectionMode.None,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            LvKhachQuen.SetBinding(ItemsView.ItemsSourceProperty, "CustomerList");
            var loyalItemTemplate = new LoyalCustomerItemTemplate { root = this };
            LvKhachQuen.ItemTemplate = new DataTemplate(loyalItemTemplate.LoadDataTemplate);

            var loyalDivider = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 0.5,
                Color = Color.FromRgb(234, 234, 234)
            };

            var loyalConfirmButton = CreateConfirmButton(new Thickness(30, 20, 30, 0));

            var newCustomerButton = new Button
            {
                TextColor = Color.White,
                FontSize = 14,
                FontFamily = FamilyFont.RobotoBold,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = ResourceColor("ThemeMainColor"),
                BorderWidth = 0.5,
                BorderColor = ResourceColor("ThemeMainColor"),
                CornerRadius = OnPlatformValue(50, 20),
                Margin = new Thickness(30, 20, 30, 15),
                VerticalOptions = LayoutOptions.End
            };
            newCustomerButton.SetBinding(Button.TextProperty, Translate("NewCustomerButton"));
            newCustomerButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.CreateCustomerCommand", source: this));
            newCustomerButton.SetBinding(Button.CommandParameterProperty, ".");

            var loyalContent = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Fill
            };
            loyalContent.Children.Add(LvKhachQuen);
            loyalContent.Children.Add(loyalDivider);
            loyalContent.Children.Add(loyalConfirmButton);
            loyalContent.Children.Add(newCustomerButton);
            loyalTab.Content = loyalContent;
            tabView.TabItems.Add(loyalTab);

            // Another customer
            var otherTab = new TabViewItem
            {
                TextColor = ResourceColor("ThemeTextColor"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            otherTab.SetBinding(TabViewItem.TextProperty, Translate("CustomerReceiverTitile"));
            otherTab.SetBinding(TabViewItem.TapCommandProperty, new Binding("BindingContext.TapOtherCustomerCommand", source: this));
            tabView.TabItems.Add(otherTab);

            var body = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            body.Children.Add(searchBar);
            body.Children.Add(searchDivider);
            body.Children.Add(tabView);

            var container = new StackLayout();
            container.Children.Add(title);
            container.Children.Add(body);

            var frame = new Frame
            {
                Margin = new Thickness(15, 50, 15, 30),
                Padding = new Thickness(0),
                CornerRadius = 5,
                HasShadow = false,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Center,
                Content = container
            };

            Content = frame;
        }

        private Button CreateConfirmButton(Thickness margin)
        {
            var button = new Button
            {
                TextColor = Color.White,
                FontSize = 14,
                FontFamily = FamilyFont.RobotoBold,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Goldenrod,
                BorderWidth = 0.5,
                BorderColor = Color.Goldenrod,
                CornerRadius = OnPlatformValue(50, 20),
                Margin = margin,
                VerticalOptions = LayoutOptions.End
            };
            button.SetBinding(Button.TextProperty, Translate("ConfirmButton"));
            button.SetBinding(VisualElement.IsEnabledProperty, "IsEnableConfirm");
            button.SetBinding(Button.CommandProperty, new Binding("BindingContext.ConfirmCustomerSelectCommand", source: this));
            return button;
        }

        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private Color ResourceColor(string key)
        {
            // Page resources take priority; a key missing from both dictionaries throws, and a
            // non-Color value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;
            return (Color)Application.Current.Resources[key];
        }

        private static T OnPlatformValue<T>(T android, T iOS)
        {
            // Platforms other than Android and iOS get default(T), so a corner radius becomes 0.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return iOS;
                default:
                    return default(T);
            }
        }
    }
}
