/*
 * Builds the row template for a list of sticks. Each row shows a stick ID beside a status, whose
 * text and colour both come from the bound item, with a thin divider underneath. The ID's text
 * colour is looked up through FindResource, which checks the page's own resources before falling
 * back to the application's.
 */
using Newtonsoft.Json.Linq;
using GalteVio.Common;
using GalteVio.Resources;
using GalteVio.Resources.Font;
using Plugin.NFC;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Logistic
{
    public partial class DeliveryCustomerPage : ContentPage
    {
        private DataTemplate CreateStickItemTemplate()
        {
            // The factory runs for every row created, so each row gets its own labels, bound to
            // that row's item.
            return new DataTemplate(() =>
            {
                // Row 0 sizes itself to the labels, and row 1 is one unit high, which is just
                // enough for the divider.
                var grid = new Grid
                {
                    Padding = new Thickness(10, 5, 10, 5),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                var stickLabel = new Label
                {
                    TextColor = (Color)FindResource("ThemeTextColor"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                stickLabel.SetBinding(Label.TextProperty, "StickID");
                grid.Children.Add(stickLabel);

                var statusLabel = new Label
                {
                    FontFamily = FamilyFont.LightStyle,
                    FontSize = 18,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                statusLabel.SetBinding(Label.TextProperty, "Status");
                // No TextColor is set in the initializer, so the status colour comes only from the
                // item's Colorstatus value.
                statusLabel.SetBinding(Label.TextColorProperty, "Colorstatus");
                Grid.SetColumn(statusLabel, 1);
                grid.Children.Add(statusLabel);

                var separator = new BoxView
                {
                    HeightRequest = 0.5,
                    Color = Color.FromRgb(234, 234, 234)
                };
                Grid.SetRow(separator, 1);
                // Spanning both columns lets the divider run under the ID and the status.
                Grid.SetColumnSpan(separator, 2);
                grid.Children.Add(separator);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            // A page-level entry wins over an application-level entry with the same key. A key
            // found in neither place goes to the application dictionary's indexer, which has no
            // further fallback.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
