namespace GalteVio.Views.Journey
{
  using Xamarin.CommunityToolkit.Effects;
  using Xamarin.Forms;

  /// <summary>
  /// ScanProductJourneyPage
  /// </summary>
  public partial class ScanProductJourneyPage
  {
    /// <summary>
    /// Creates the template that shows an item as a tappable image card.
    /// </summary>
    private DataTemplate CreateImageItemTemplate()
    {
      // The factory runs once per realized item, so each card gets its own image and bindings.
      return new DataTemplate(() =>
      {
        var image = new Image
        {
          Aspect = Aspect.AspectFill,
          VerticalOptions = LayoutOptions.Start,
          HorizontalOptions = LayoutOptions.Start,
          HeightRequest = 220d,
          WidthRequest = 170d,
        };
        // The item itself is the image source.
        image.SetBinding(Image.SourceProperty, ".");
        // Each card's binding context is its item, so the command is reached through the page
        // view's binding context rather than the item's.
        image.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapImageCommand", source: this.PageView));
        // The tapped item itself becomes the command parameter, so the page's command receives the
        // image source.
        image.SetBinding(TouchEffect.CommandParameterProperty, ".");

        // The frame's padding of 5 on each side makes a card about 180 by 230.
        return CreateItemFrame(image);
      });
    }

    /// <summary>
    /// Creates the template that shows an item as web content in a card.
    /// </summary>
    private DataTemplate CreateWebItemTemplate()
    {
      return new DataTemplate(() =>
      {
        var webView = new WebView
        {
          VerticalOptions = LayoutOptions.Start,
          HorizontalOptions = LayoutOptions.Start,
          HeightRequest = 220d,
          WidthRequest = 370d,
        };
        // The item itself is the web source.
        webView.SetBinding(WebView.SourceProperty, ".");

        return CreateItemFrame(webView);
      });
    }

    /// <summary>
    /// Wraps the content in a rounded, bordered card.
    /// </summary>
    private static Frame CreateItemFrame(View content)
    {
      return new Frame
      {
        CornerRadius = 10f,
        VerticalOptions = LayoutOptions.Start,
        HorizontalOptions = LayoutOptions.Start,
        HasShadow = false,
        BorderColor = Color.FromHex("#EAEAEA"),
        Padding = new Thickness(5d),
        Content = content,
      };
    }
  }
}
