/*
 * Builds the page's content from its XAML markup, which is compiled at build time because of the
 * XamlCompilation attribute; the constructor does nothing else.
 */
using BeldaNex;
using GalteVio.Common.Helpers;
using GalteVio.Common.Models.Request;
using GalteVio.Popups;
using GalteVio.Resources;
using GalteVio.Resources.Font;
using GalteVio.Services;
using GalteVio.ViewModels.ScanProductJourneyViewModel;
using Rg.Plugins.Popup;
using ZXing.Net.Mobile.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ZXing.Net.Mobile.Forms.ZXingScannerView;

namespace GalteVio.Views.Demo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanProductJourneyPage : ContentPage
    {
        public ScanProductJourneyPage()
        {
            // Creates the controls declared in the XAML, so it must run before any code uses those
            // named elements.
            InitializeComponent();
        }
    }
}
