// Stand-in for FFImageLoading.Forms: CachedImage, the image view the app's XAML uses, is a plain
// Xamarin.Forms Image (Source and Aspect come from Image) with the one property it adds in the XAML.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        /// <summary>Carried only: images are not downsampled here.</summary>
        public bool BitmapOptimizations { get; set; }
    }
}
