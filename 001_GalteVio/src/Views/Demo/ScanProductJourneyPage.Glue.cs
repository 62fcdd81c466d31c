using Xamarin.Forms;

namespace GalteVio.Views.Demo
{
    // Joins the pieces of the page: the scan-mode icon the code switches (no XAML names it) and
    // the scopes the card template JourneyCardTemplate looks resources and names up in.
    public partial class ScanProductJourneyPage
    {
        private Image IconChanged = new Image();

        private sealed partial class JourneyCardTemplate { internal object[] parentValues = new object[0]; }
    }
}
