/*
 * Builds the row template for a list of materials: each row shows the item's TenNguyenLieu text
 * with a chevron arrow at the right edge. Tapping a row runs the page view model's
 * TapMaterialCommand with the item's RFID. Styles and colors are looked up in the page's resources
 * first, then in the application's.
 */
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.Journey;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
    public partial class ScanProductJourneyPage : ContentPage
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
                // Inside the template the BindingContext is the item, so the command is reached
                // through the element named PageView.
                layout.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapMaterialCommand", source: FindByName("PageView")));
                layout.SetBinding(TouchEffect.CommandParameterProperty, new Binding("RFID"));

                // Both labels are InputTransparent, so taps fall through to the layout carrying
                // the touch effect.
                var nameLabel = new Label
                {
                    Style = (Style)FindStaticResource("Content"),
                    HorizontalOptions = LayoutOptions.Start,
                    InputTransparent = true
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("TenNguyenLieu"));
                layout.Children.Add(nameLabel);

                var iconMarkup = new PlatformAwesomeFontIconMarkup
                {
                    Icon = FontAwesomeIcon.EnumIcon.ChevronRight,
                    Text = "{0}"
                };
                var arrowLabel = new Label
                {
                    Text = ((IMarkupExtension<string>)iconMarkup).ProvideValue(null),
                    FontFamily = FamilyFont.RegularStyle,
                    FontSize = 12,
                    TextColor = (Color)FindStaticResource("LightRedColor"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    InputTransparent = true
                };
                layout.Children.Add(arrowLabel);

                return layout;
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application ResourceDictionary indexer throws when the key is absent there too.
            return Application.Current.Resources[key];
        }
    }
}
