using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;
using GalteVio.Helpers;
using GalteVio.Services.API.Models;
using GalteVio.Services.Batch;
using GalteVio.Services.Demo;
using GalteVio.Services.Identity;
using GalteVio.Services.NFC;
using GalteVio.Services.Scan;
using GalteVio.Services.Translate;
using GalteVio.Services.Translate.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Demo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanProductJourneyPage : ContentPage
    {
    }
}
