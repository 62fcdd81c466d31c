using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Demo
{
    public partial class ScanProductJourneyPage : ContentPage
    {
    }
}
