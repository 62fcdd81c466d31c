using Xamarin.Forms;

namespace BeldaNex
{
    /// <summary>
    /// SearchBar without the platform underline; its renderer draws the border, corners and icon
    /// colours from these properties.
    /// </summary>
    public class SearchBarNoUnline : SearchBar
    {
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(SearchBarNoUnline), 0);
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SearchBarNoUnline), default(Color));
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(SearchBarNoUnline), 0f);
        public static readonly BindableProperty MagIconColorProperty =
            BindableProperty.Create(nameof(MagIconColor), typeof(Color), typeof(SearchBarNoUnline), Color.Gray);
        public static readonly BindableProperty CloseButtonColorProperty =
            BindableProperty.Create(nameof(CloseButtonColor), typeof(Color), typeof(SearchBarNoUnline), Color.Gray);

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        public float CornerRadius
        {
            get { return (float)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public Color MagIconColor
        {
            get { return (Color)GetValue(MagIconColorProperty); }
            set { SetValue(MagIconColorProperty, value); }
        }
        public Color CloseButtonColor
        {
            get { return (Color)GetValue(CloseButtonColorProperty); }
            set { SetValue(CloseButtonColorProperty, value); }
        }
    }
}
