/*
 * Builds the two item templates for the scan-product page. One template frames a single image
 * bound to the item itself. The other stacks an image and a bold label, bound to each item's
 * pathHinhAnh and tenSanPham properties. Both wrap their content in a rounded, unshadowed Frame
 * with the same border color. The product template looks up its text color each time it creates a
 * view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Demo
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        /// <summary>
        /// Both card templates use this color, so image cards and product cards draw the same
        /// border.
        /// </summary>
        private static readonly Color CardBorderColor = Color.FromRgba(0.9176470637321472, 0.9176470637321472, 0.9176470637321472, 1d);

        private DataTemplate CreateImageTemplate()
        {
            // The factory lambda runs once for each item view, so every item gets its own Image
            // and Frame.
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 220d,
                    WidthRequest = 170d
                };
                // The binding path "." binds Source to the whole item, so each item is used
                // directly as the image source.
                image.SetBinding(Image.SourceProperty, ".");

                return new Frame
                {
                    CornerRadius = 10f,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    BorderColor = CardBorderColor,
                    Padding = new Thickness(5d),
                    Content = image
                };
            });
        }

        private DataTemplate CreateProductTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 150d
                };
                // The property is looked up by name on each item at runtime.
                image.SetBinding(Image.SourceProperty, "pathHinhAnh");

                var label = new Label
                {
                    Padding = new Thickness(10d),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = GetThemeTextColor()
                };
                label.SetBinding(Label.TextProperty, "tenSanPham");

                var stack = new StackLayout();
                stack.Children.Add(image);
                stack.Children.Add(label);

                // Zero padding lets the image reach the card edges, unlike the image-only card's
                // padding of 5.
                return new Frame
                {
                    CornerRadius = 10f,
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 190d,
                    HasShadow = false,
                    BorderColor = CardBorderColor,
                    Content = stack
                };
            });
        }

        private Color GetThemeTextColor()
        {
            // The page's own resources are checked first, and TryGetValue returns false instead of
            // throwing when the key is absent.
            if (Resources != null && Resources.TryGetValue("ThemeTextColor", out var value))
            {
                return (Color)value;
            }

            // This line falls back to the application resources. The indexer throws if the key is
            // missing there too.
            return (Color)Application.Current.Resources["ThemeTextColor"];
        }
    }
}
