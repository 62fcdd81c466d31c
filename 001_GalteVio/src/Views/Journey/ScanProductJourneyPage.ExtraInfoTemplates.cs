/*
 * Builds the item templates the scan-product page uses to show extra product information: a framed
 * image, a horizontal strip of web views, and a title-and-value pair. Each factory returns a
 * DataTemplate whose views bind to the item they are given. Image taps go to a command on
 * PageView's binding context, while value taps go to a page event handler. FindStyle supplies the
 * label styles to the detail template.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        DataTemplate CreatePageImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var path = new Image() { Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, HeightRequest =220, WidthRequest =170};
                // The "." path binds to the item itself, so each item must be usable as an image
                // source.
                path.SetBinding(Image.SourceProperty, ".");
                // The template's own binding context is the image item, so the command is read
                // from PageView's binding context, and the tapped item is passed as the parameter.
                path.SetBinding(TouchEffect.CommandProperty, new Binding { Source = PageView, Path = "BindingContext.TapImageCommand" });
                path.SetBinding(TouchEffect.CommandParameterProperty, new Binding { Path="." });
                return new Frame { CornerRadius = 10, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, HasShadow = false, BorderColor=new Color(0.9176470637321472, 0.9176470637321472, 0.9176470637321472, 1), Padding=new Thickness(5), Content = path };
            });
        }

        DataTemplate CreateUrlPathViewTemplate()
        {
            return new DataTemplate(() =>
            {
                var stackPages = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 15 };
                // The item's URLPathViewSource collection drives the strip, and each entry becomes
                // a WebView through the inner template.
                stackPages.SetBinding(BindableLayout.ItemsSourceProperty, "URLPathViewSource");
                BindableLayout.SetItemTemplate(stackPages, new DataTemplate(() =>
                {
                    var webView = new WebView { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, HeightRequest = 220, WidthRequest = 370 };
                    webView.SetBinding(WebView.SourceProperty, ".");
                    return new Frame { CornerRadius = 10, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, HasShadow = false, BorderColor = new Color(0.9176470637321472, 0.9176470637321472, 0.9176470637321472, 1), Padding = new Thickness(5), Content = webView };
                }));

                // The strip scrolls sideways, so several 370-wide frames can exceed the screen
                // width.
                return new ScrollView { Orientation = ScrollOrientation.Horizontal, HorizontalScrollBarVisibility = ScrollBarVisibility.Never, Content = stackPages };
            });
        }

        DataTemplate CreateDetailTemplate()
        {
            return new DataTemplate(() =>
            {
                var stackDetail = new StackLayout();

                var titleLabel = new Label { Style = FindStyle("Title") };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                stackDetail.Children.Add(titleLabel);

                var valueLabel = new Label { Style = FindStyle("Content") };
                valueLabel.SetBinding(Label.TextProperty, "Value");
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += TapGestureRecognizer_Tapped_1;
                // No Command is set, so the tap reaches only the Tapped handler; the item's Value
                // is carried as the recognizer's CommandParameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Value");
                valueLabel.GestureRecognizers.Add(tapGesture);
                stackDetail.Children.Add(valueLabel);

                return stackDetail;
            });
        }

        Style FindStyle(string key)
        {
            // Page resources take priority over application resources, so a page can override a
            // style. A key missing from both, or one that is not a Style, yields null.
            if (Resources != null && Resources.TryGetValue(key, out var style))
                return style as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out style))
                return style as Style;
            return null;
        }
    }
}
