/*
 * Extends the Xamarin.Forms map Pin with three extra free-text properties: a name, a URL and a
 * linked file.
 */
using Xamarin.Forms.Maps;

namespace GalteVio.CustomControls.Maps
{
    public class PinExtent : Pin
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string LinkFile { get; set; }
    }
}
