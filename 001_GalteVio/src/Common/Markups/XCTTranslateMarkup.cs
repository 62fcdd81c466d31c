using System;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Common.Markups
{
    /// <summary>
    /// Looks a text key up in the app's resources, in the language currently chosen.
    /// </summary>
    [ContentProperty("Text")]
    public class XCTTranslateMarkup : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetTranslate(Text);
        }

        /// <summary>
        /// Returns the text for the key, formatted with arg when one is given.
        /// </summary>
        public string GetTranslate(string key, object arg = null)
        {
            var text = LocalizationResourceManager.Current[key];
            return arg == null ? text : string.Format(text, arg);
        }
    }
}
