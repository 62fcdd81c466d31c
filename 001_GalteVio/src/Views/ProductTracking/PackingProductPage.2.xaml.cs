using Kit.Models;
using Newtonsoft.Json;
using OB.Framework.Helper;
using OB.Models.Models;
using OB.Services;
using GalteVio.Class;
using GalteVio.Models;
using GalteVio.Resources.Font;
using GalteVio.Services;
using GalteVio.ViewModels.NavigationBar;
using Plugin.NFC;
using ShopBK.ViewModels.ScanningProductCase;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using static GalteVio.Models.ModelProduct;
using Result = ZXing.Result;


namespace GalteVio.Views.ProductTracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackingProductPage : ContentPage
    {
        /// <summary>
        /// Code-behind for the packing page; the bound view model is never set here, so bindings
        /// such as ShowCamera and ListTag depend on a BindingContext supplied elsewhere.
        /// </summary>
        public PackingProductPage()
        {
            // Must run before any named element such as qrScanner or gridNavBar is touched, since
            // they are null until the XAML loads.
            InitializeComponent();
        }
    }
}
