
/*
 * Builds the sale step's panel for the scan-product journey page in code: a centred pill-shaped
 * badge followed by titled rows whose values come from bindings. Each row stacks a title label, a
 * bound value label and a thin divider, and both labels take named styles looked up first in the
 * page's resources, then in the application's. The bindings have no source, so they resolve
 * against whatever BindingContext the view inherits once it is placed on the page.
 */
using GalteVio.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using GalteVio.Resources.Font;
using GalteVio.ViewModels;

using GalteVio.Common.Helpers;
using GalteVio.Common.Markups;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading.Forms;
using GalteVio.Resources;

namespace GalteVio.Views.Demo
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        /// <summary>
        /// Builds a new view tree on every call; nothing is cached, so each call yields separate
        /// controls.
        /// </summary>
        private View CreateSaleStepView()
        {
            var root = new StackLayout
            {
                Padding = new Thickness(15, 10, 15, 20),
                Spacing = 20
            };

            // A corner radius of 17 is about half the 35 height, which gives the badge rounded
            // ends.
            var badge = new Frame
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.FromHex("#D5D4F4"),
                CornerRadius = 17f,
                HasShadow = false,
                WidthRequest = 170,
                HeightRequest = 35,
                Content = new Label
                {
                    Text = "Xuất bán",
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 18,
                    TextColor = Color.FromHex("#5856D6")
                }
            };
            root.Children.Add(badge);

            root.Children.Add(CreateSaleInfoRow("Tên sản phẩm", new Binding("TenDonVi")));
            root.Children.Add(CreateSaleInfoRow("Địa chỉ", new Binding("DiaChi")));
            root.Children.Add(CreateSaleInfoRow("Số điện thoạiỉ", new Binding("SoDienThoai")));
            // The stringFormat shows the bound date as two-digit day, two-digit month and
            // four-digit year, separated by slashes.
            root.Children.Add(CreateSaleInfoRow("Số điện thoạiỉ", new Binding("ThoiGianGhiDuLieu", stringFormat: "{0:dd/MM/yyyy}")));

            return root;
        }

        private StackLayout CreateSaleInfoRow(string title, BindingBase valueBinding)
        {
            var row = new StackLayout();

            row.Children.Add(new Label
            {
                Style = FindTemplateStyle("Title"),
                Text = title
            });

            var value = new Label
            {
                Style = FindTemplateStyle("Content")
            };
            // Binding the text instead of assigning it lets the value follow the binding context;
            // with no context the label stays empty.
            value.SetBinding(Label.TextProperty, valueBinding);
            row.Children.Add(value);

            // A 0.5-high line in a light grey, pushed 5 units below the value, separates the rows.
            row.Children.Add(new BoxView
            {
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                Color = Color.FromHex("#E4E4E4"),
                Margin = new Thickness(0, 5, 0, 0)
            });

            return row;
        }

        /// <summary>
        /// A key in the page's resources wins over the same key in the application's. If the value
        /// found there is not a Style, the method returns null without checking the application
        /// dictionary, and the label keeps its default look.
        /// </summary>
        private Style FindTemplateStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
