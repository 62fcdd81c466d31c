/*
 * XAML markup extension that yields a string chosen by the runtime platform. It has a typed
 * generic form and a non-generic form for the XAML loader.
 */
using BeldaNex;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BeldaNex.FontAwesomeIcon;

namespace GalteVio.Common.Markups
{
    [ContentProperty("Text")]
    public class PlatformAwesomeFontIconMarkup : IMarkupExtension<string>
    {
        public EnumIcon Icon { get; set; }
        public string Text { get; set; }
        public string ProvideValue(IServiceProvider serviceProvider)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return "";
                case Device.iOS:
                    return "";
                default:
                    return "";
            }
        }
        /// <summary>
        /// The non-generic interface method delegates to the typed one, so both paths return the
        /// same string.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
