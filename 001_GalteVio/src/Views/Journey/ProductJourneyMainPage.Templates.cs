/*
 * Builds in code the item views this page can use for its lists: a title/value row with a thin
 * separator under it, and a rounded, shadowless frame holding an image bound to the item itself.
 * Each template property runs its factory method once per displayed item, so every item gets its
 * own views. Colors are looked up in the page's resources first, then the application's.
 */
using Xamarin.Forms;
using GalteVio.Resources.Font;

namespace GalteVio.Views.Journey
{
    public partial class ProductJourneyMainPage : ContentPage
    {
        #region -- Templates --
        /// <summary>
        /// A new DataTemplate is built on every read of this property, not cached.
        /// </summary>
        private DataTemplate InfoItemTemplate => new DataTemplate(CreateInfoItemView);

        private DataTemplate ImageItemTemplate => new DataTemplate(CreateImageItemView);

        private object CreateInfoItemView()
        {
            // The Auto column fits the title and the star column gives the value the rest of the
            // width; the second Auto row holds only the separator.
            var grid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto")
            };

            var lblTitle = new Label
            {
                FontFamily = FamilyFont.RobotoRegular,
                FontSize = 14d,
                TextColor = GetResourceColor("DarkBlueColor"),
                Margin = new Thickness(15, 0, 5, 0)
            };
            // The path is resolved against each item's BindingContext, so items need a TieuDe
            // property.
            lblTitle.SetBinding(Label.TextProperty, "TieuDe");
            Grid.SetRow(lblTitle, 0);
            Grid.SetColumn(lblTitle, 0);
            grid.Children.Add(lblTitle);

            var lblValue = new Label
            {
                FontFamily = FamilyFont.RobotoBold,
                FontSize = 16d,
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResourceColor("DarkBlueColor"),
                Margin = new Thickness(0, 0, 15, 0)
            };
            lblValue.SetBinding(Label.TextProperty, "GiaTri");
            Grid.SetRow(lblValue, 0);
            Grid.SetColumn(lblValue, 1);
            grid.Children.Add(lblValue);

            var separator = new BoxView
            {
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.Fill,
                Color = Color.FromHex("#F9F9F9")
            };
            Grid.SetRow(separator, 1);
            // Spanning both columns lets the separator run under the title and the value.
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            return grid;
        }

        private object CreateImageItemView()
        {
            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit
            };
            // The "." path binds Source to the item itself, so each item must be an image source
            // or a value convertible to one, such as a string.
            image.SetBinding(Image.SourceProperty, ".");

            var frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10f,
                Padding = new Thickness(0),
                Content = image
            };

            var grid = new Grid();
            grid.Children.Add(frame);
            return grid;
        }

        private Color GetResourceColor(string key)
        {
            // A key in the page's own dictionary takes precedence. Otherwise the application
            // lookup is used, and it throws if the key is missing or the value is not a Color.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;
            return (Color)Application.Current.Resources[key];
        }
        #endregion -- Templates --
    }
}
