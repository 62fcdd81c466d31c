/*
 * Builds, in code, the visual row for one packing item and resolves a colour from resources for
 * it. The row is a grid holding a red ordinal label with a trailing dot, a stick ID label with a
 * scale animation, and a status label whose text and colour both come from bindings, above a thin
 * separator. All bindings use string paths (NoID, StickID, Status, Colorstatus), so the item's
 * binding context must expose those properties.
 */
using GalteVio.Resources.Font;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ProductTracking
{
    public partial class PackingProductPage : ContentPage
    {
        private View CreatePackingItemView()
        {
            // Row 0 sizes to its content and row 1 is a one-unit strip for the separator; the
            // columns are a fixed 40 for the number, the remaining width for the stick ID, and a
            // content-sized column for the status.
            var itemGrid = new Grid
            {
                Padding = new Thickness(10, 5, 10, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // The number renders with a static trailing dot, so a NoID of 3 shows as "3.".
            var noIdSpan = new Span();
            noIdSpan.SetBinding(Span.TextProperty, "NoID");
            var formattedNoId = new FormattedString();
            formattedNoId.Spans.Add(noIdSpan);
            formattedNoId.Spans.Add(new Span { Text = "." });

            var lblNoId = new Label
            {
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                FormattedText = formattedNoId
            };
            Grid.SetColumn(lblNoId, 0);
            itemGrid.Children.Add(lblNoId);

            var lblStickId = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            lblStickId.SetBinding(Label.TextProperty, "StickID");
            Grid.SetColumn(lblStickId, 1);
            // The colour is applied only if the "TextColor" resource exists and holds a Color;
            // otherwise the label keeps its default colour.
            if (TryFindResource("TextColor", out var textColor) && textColor is Color color)
                lblStickId.TextColor = color;
            // Each PropertyChanged event on the label, including a bound Text update, runs a
            // scale-to-2 animation over 300 ms with sine easing.
            lblStickId.Behaviors.Add(new AnimationBehavior
            {
                EventName = "PropertyChanged",
                AnimationType = new ScaleAnimation
                {
                    Scale = 2,
                    Easing = Easing.SinInOut,
                    Duration = 300
                }
            });
            itemGrid.Children.Add(lblStickId);

            var lblStatus = new Label
            {
                FontFamily = FamilyFont.LightStyle,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            lblStatus.SetBinding(Label.TextProperty, "Status");
            // The value bound through Colorstatus must resolve to a Color.
            lblStatus.SetBinding(Label.TextColorProperty, "Colorstatus");
            Grid.SetColumn(lblStatus, 2);
            itemGrid.Children.Add(lblStatus);

            var separator = new BoxView
            {
                HeightRequest = 0.5,
                Color = Color.FromHex("#EAEAEA")
            };
            // The separator sits in row 1 across all three columns.
            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 3);
            itemGrid.Children.Add(separator);

            return itemGrid;
        }

        /// <summary>
        /// The page's own resources are checked before application-wide resources, so a page-level
        /// key overrides an application-level one.
        /// </summary>
        private bool TryFindResource(string key, out object value)
        {
            if (Resources != null && Resources.TryGetValue(key, out value))
                return true;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return true;
            // On a miss the out value is set to null.
            value = null;
            return false;
        }
    }
}
