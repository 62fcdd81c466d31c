/*
 * Builds the cell used for each product in the scan page's list. Each item becomes a rounded,
 * shadowless frame that holds a bound picture above a bold, centred product name. Tapping the
 * picture invokes the page-level image command and passes that item's image path.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using Xamarin.Essentials;

namespace GalteVio.Views.Journey
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        private DataTemplate CreateProductItemTemplate()
        {
            // The factory runs once for each cell it creates, so every control, binding and the
            // colour lookup below are made fresh for each item.
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 150
                };
                image.SetBinding(Image.SourceProperty, "PathHinhAnh");
                // The command lives on the BindingContext of the element named PageView, not on
                // the product item, so the binding's source is pointed at that element. The tapped
                // image's path is bound as the command parameter.
                image.SetBinding(TouchEffect.CommandProperty,
                    new Binding("BindingContext.TapImageCommand", source: FindByName("PageView")));
                image.SetBinding(TouchEffect.CommandParameterProperty, "PathHinhAnh");

                // Page resources take precedence. The application dictionary is consulted only
                // when the page does not define the key.
                if (!Resources.TryGetValue("ThemeTextColor", out var themeTextColor))
                    Application.Current.Resources.TryGetValue("ThemeTextColor", out themeTextColor);

                var label = new Label
                {
                    Padding = new Thickness(10),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)themeTextColor
                };
                label.SetBinding(Label.TextProperty, "TenSanPham");

                var stack = new StackLayout
                {
                    Children = { image, label }
                };

                // A fixed width of 190 with zero padding places the image and label stack directly
                // against the frame's rounded border.
                return new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 190,
                    HasShadow = false,
                    BorderColor = Color.FromHex("#EAEAEA"),
                    Content = stack
                };
            });
        }
    }
}
