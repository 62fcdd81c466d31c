/*
 * Builds the row template for the material list: each row shows the item's TenNguyenLieu text with
 * a chevron on the right, and tapping the row runs the page's TapMaterialCommand with the item's
 * RFID.
 */
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
	public partial class JourneyWithoutScanPage : ContentPage
	{
		private DataTemplate CreateMaterialItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = new Thickness(0, 10, 0, 5)
				};
				// The row's BindingContext is the item, so the command is read from the
				// BindingContext of the element named PageView.
				layout.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapMaterialCommand", source: FindByName("PageView")));
				layout.SetBinding(TouchEffect.CommandParameterProperty, "RFID");

				// Both labels are input transparent so taps reach the row's touch effect.
				var nameLabel = new Label
				{
					Style = (Style)FindResource("Content"),
					HorizontalOptions = LayoutOptions.Start,
					InputTransparent = true
				};
				nameLabel.SetBinding(Label.TextProperty, "TenNguyenLieu");
				layout.Children.Add(nameLabel);

				var chevron = new PlatformAwesomeFontIconMarkup
				{
					Icon = FontAwesomeIcon.EnumIcon.ChevronRight,
					Text = "{0}"
				};
				// The chevron text comes from calling the markup extension directly, with a null
				// service provider.
				var arrowLabel = new Label
				{
					Text = ((IMarkupExtension<string>)chevron).ProvideValue(null),
					FontFamily = FamilyFont.RegularStyle,
					FontSize = 12,
					TextColor = (Color)FindResource("LightRedColor"),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					InputTransparent = true
				};
				layout.Children.Add(arrowLabel);

				return layout;
			});
		}
	}
}
