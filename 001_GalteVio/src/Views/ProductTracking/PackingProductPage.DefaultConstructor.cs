/*
 * Gives the packing product page a parameterless constructor that only builds its XAML-defined
 * layout.
 */
using Newtonsoft.Json;
using GalteVio.Models;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.NavigationBar;
using Plugin.NFC;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using Result = ZXing.Result;


namespace GalteVio.Views.ProductTracking
{
    public partial class PackingProductPage : ContentPage
    {
        public PackingProductPage()
        {
            // Creates the controls declared in the page's XAML, so named elements are usable
            // afterwards.
            InitializeComponent();
        }
    }
}
