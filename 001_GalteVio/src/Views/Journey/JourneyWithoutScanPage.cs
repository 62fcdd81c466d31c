/*
 * Code-behind for a page whose template builder creates list rows in code. Each row shows an index
 * with a trailing period, an underlined product name and a chevron glyph pushed to the right edge.
 * The row's TouchEffect sends the item's RFID to a command on the page's binding context. Styles
 * and colors come from FindResource, which checks page resources before application resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Effects;
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using ZXing.Net.Mobile.Forms;
namespace GalteVio.Views.Journey
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class JourneyWithoutScanPage : ContentPage
	{
		public JourneyWithoutScanPage()
		{
			InitializeComponent();
		}

		private DataTemplate CreateChildProductItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = new Thickness(15, 10, 15, 10)
				};
				// Inside a template the row's BindingContext is the list item, so the command is
				// resolved from PageView's BindingContext while the parameter binds to the item's
				// RFID.
				layout.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapChildProductCommand", source: PageView));
				layout.SetBinding(TouchEffect.CommandParameterProperty, "RFID");

				var numberSpan = new Span();
				numberSpan.SetBinding(Span.TextProperty, "STT");
				// A bound span plus a literal period shows an STT of 3 as "3.".
				var formattedNumber = new FormattedString();
				formattedNumber.Spans.Add(numberSpan);
				formattedNumber.Spans.Add(new Span { Text = "." });

				// The labels are input-transparent so taps reach the layout that carries the touch
				// effect.
				var numberLabel = new Label
				{
					Style = (Style)FindResource("Content"),
					TextColor = Color.DodgerBlue,
					HorizontalOptions = LayoutOptions.Start,
					InputTransparent = true,
					FormattedText = formattedNumber
				};
				layout.Children.Add(numberLabel);

				var nameLabel = new Label
				{
					Style = (Style)FindResource("Content"),
					TextColor = Color.DodgerBlue,
					TextDecorations = TextDecorations.Underline,
					HorizontalOptions = LayoutOptions.Start,
					InputTransparent = true
				};
				nameLabel.SetBinding(Label.TextProperty, "TenSanPham");
				layout.Children.Add(nameLabel);

				var arrowIcon = new PlatformAwesomeFontIconMarkup
				{
					Icon = FontAwesomeIcon.EnumIcon.ChevronRight,
					Text = "{0}"
				};
				// ProvideValue ignores its service provider, so null works here, and the "{0}"
				// format yields just the glyph.
				var arrowLabel = new Label
				{
					Text = arrowIcon.ProvideValue(null),
					FontFamily = FamilyFont.RegularStyle,
					FontSize = 12,
					TextColor = (Color)FindResource("LightRedColor"),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					InputTransparent = true
				};
				layout.Children.Add(arrowLabel);

				return layout;
			});
		}

		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			// Keys missing from the page dictionary fall back to the application-wide resources.
			return Application.Current.Resources[key];
		}
	}
}
