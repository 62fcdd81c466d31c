/*
 * Builds the data templates a journey page uses to show extra-information items in code. There are
 * three: a framed image whose tap runs the page view model's image command, a horizontally
 * scrolling row of framed web views filled from an item's URL collection, and a title/value pair
 * whose value label handles taps. Each template is a factory that runs once per item, so every
 * item gets its own controls bound to that item. Label styles are looked up by key, first in the
 * page's resources and then in the application's.
 */
using GalteVio.ViewModels.Journey;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    public partial class JourneyWithoutScanPage : ContentPage
    {
        /// <summary>
        /// One light grey border shared by every frame these templates create, so images and web
        /// views look the same.
        /// </summary>
        private static readonly Color TemplateBorderColor = Color.FromRgb(234, 234, 234);

        private DataTemplate CreateImageTemplate()
        {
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
                image.SetBinding(Image.SourceProperty, new Binding("."));
                // The source is the page, not the item, so the path reads TapImageCommand from the
                // page's view model. Resolved against the item, which is only an image source, the
                // path would find nothing.
                image.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapImageCommand", source: this));
                // The tapped item itself becomes the command parameter, so the command knows which
                // image was tapped.
                image.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                return new Frame
                {
                    CornerRadius = 10f,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    BorderColor = TemplateBorderColor,
                    Padding = new Thickness(5d),
                    Content = image
                };
            });
        }

        private DataTemplate CreateWebViewStripTemplate()
        {
            return new DataTemplate(() =>
            {
                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 15d
                };
                // Each item must expose URLPathViewSource, and each entry in it becomes one web
                // view in the row.
                stack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("URLPathViewSource"));
                BindableLayout.SetItemTemplate(stack, new DataTemplate(() =>
                {
                    var webView = new WebView
                    {
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.Start,
                        HeightRequest = 220d,
                        WidthRequest = 370d
                    };
                    webView.SetBinding(WebView.SourceProperty, new Binding("."));

                    return new Frame
                    {
                        CornerRadius = 10f,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.Start,
                        HasShadow = false,
                        BorderColor = TemplateBorderColor,
                        Padding = new Thickness(5d),
                        Content = webView
                    };
                }));

                // The horizontal ScrollView lets the row grow wider than the screen, and its
                // scroll bar stays hidden.
                return new ScrollView
                {
                    Orientation = ScrollOrientation.Horizontal,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                    Content = stack
                };
            });
        }

        private DataTemplate CreateTitleValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var titleLabel = new Label
                {
                    Style = FindStyle("Title")
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));

                var valueLabel = new Label
                {
                    Style = FindStyle("Content")
                };
                valueLabel.SetBinding(Label.TextProperty, new Binding("Value"));

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped_1;
                // The bound Value travels as the recognizer's CommandParameter, so the tap handler
                // can read which value was tapped.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Value"));
                valueLabel.GestureRecognizers.Add(tapGestureRecognizer);

                var stack = new StackLayout();
                stack.Children.Add(titleLabel);
                stack.Children.Add(valueLabel);
                return stack;
            });
        }

        private Style FindStyle(string key)
        {
            // Page resources win over application resources for the same key. A page entry that is
            // not a Style yields null, and the application resources are then never checked.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as Style;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }
    }
}
