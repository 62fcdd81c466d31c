using GalteVio.Resources.Font;
using Xamarin.Forms;

namespace BeldaNex
{
    /// <summary>
    /// Transparent button showing one icon: CustomType names it ("Cancel" is a cross), CustomStyle
    /// colours it (e.g. "BlackMedium").
    /// </summary>
    public class CustomIconButton : Button
    {
        public static readonly BindableProperty CustomStyleProperty =
            BindableProperty.Create(nameof(CustomStyle), typeof(string), typeof(CustomIconButton), null,
                propertyChanged: (b, o, n) => ((CustomIconButton)b).TextColor = ((string)n)?.StartsWith("Black") == true ? Color.Black : Color.Default);
        public static readonly BindableProperty CustomTypeProperty =
            BindableProperty.Create(nameof(CustomType), typeof(string), typeof(CustomIconButton), null,
                propertyChanged: (b, o, n) => ((CustomIconButton)b).Text = (string)n == "Cancel" ? FontAwesomeIcon.Close : null);

        public CustomIconButton()
        {
            FontFamily = FamilyFont.SolidStyle;
            BackgroundColor = Color.Transparent;
        }

        public string CustomStyle
        {
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }
        public string CustomType
        {
            get { return (string)GetValue(CustomTypeProperty); }
            set { SetValue(CustomTypeProperty, value); }
        }
    }
}
