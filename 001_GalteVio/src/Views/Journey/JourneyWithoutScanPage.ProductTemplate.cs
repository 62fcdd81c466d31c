/*
 * Builds each product card for the page: a bordered frame holding a fixed-height image above a
 * bold, centred product name, with a tap on the image sending its path to a page-level command.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    public partial class JourneyWithoutScanPage : ContentPage
    {
        private DataTemplate CreateProductTemplate ()
        {
            // Passing the method instead of a finished view lets the list call LoadProductTemplate
            // once for each item, so every item gets its own controls.
            return new DataTemplate (LoadProductTemplate);
        }

        private object LoadProductTemplate ()
        {
            var frame = new Frame
            {
                CornerRadius = 10f,
                Padding = new Thickness (0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 190,
                HasShadow = false,
                BorderColor = Color.FromRgb (234, 234, 234)
            };

            var stack = new StackLayout ();

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 150
            };
            image.SetBinding (Image.SourceProperty, "PathHinhAnh");
            // The card's BindingContext is the product, so the command comes from the
            // BindingContext of the element named "PageView".
            image.SetBinding (TouchEffect.CommandProperty,
                new Binding ("BindingContext.TapImageCommand", source: FindByName ("PageView")));
            image.SetBinding (TouchEffect.CommandParameterProperty, "PathHinhAnh");
            stack.Children.Add (image);

            var label = new Label
            {
                Padding = new Thickness (10),
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)Application.Current.Resources["ThemeTextColor"]
            };
            label.SetBinding (Label.TextProperty, "TenSanPham");
            stack.Children.Add (label);

            frame.Content = stack;
            return frame;
        }
    }
}
