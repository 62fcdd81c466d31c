/*
 * XAML markup extension that turns a FontAwesomeIcon.EnumIcon member into its glyph string, either
 * alone or placed into a format string. Icon is the content property, so the enum member can be
 * written directly inside the markup.
 */
using System;
using BeldaNex;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Common.Markups
{
    [ContentProperty("Icon")]
    [AcceptEmptyServiceProvider]
    public class PlatformAwesomeFontIconMarkup : IMarkupExtension<string>
    {
        public FontAwesomeIcon.EnumIcon Icon { get; set; }
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            // The enum's default member counts as unset and is rejected rather than rendered.
            if (Equals(Icon, default(FontAwesomeIcon.EnumIcon)))
            {
                throw new ArgumentNullException(nameof(FontAwesomeIcon.EnumIcon));
            }

            // The glyph is the member's Description.
            var icon = Utils.ExtensionMethods.GetDescription(Icon);
            // Text is a composite format where {0} becomes the glyph, so "{0} Next" gives the
            // glyph followed by " Next".
            if (string.IsNullOrWhiteSpace(Text))
            {
                return icon;
            }

            return string.Format(Text, icon);
        }

        /// <summary>
        /// The non-generic interface entry point used by the XAML loader returns the same string.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
