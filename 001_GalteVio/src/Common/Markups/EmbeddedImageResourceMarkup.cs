/*
 * XAML markup extension that turns a relative name into an embedded-resource image source,
 * resolved against the running application's assembly.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Common.Markups
{
    [ContentProperty("Source")]
    public class EmbeddedImageResourceMarkup : IMarkupExtension
    {
        public string Source { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a Source, no image source is produced.
            if (Source == null)
                return null;
             return ImageSource.FromResource(Common.Strings.Constant.PathImageEmbedded+Source, Application.Current.GetType().Assembly);
        }
	}
}
