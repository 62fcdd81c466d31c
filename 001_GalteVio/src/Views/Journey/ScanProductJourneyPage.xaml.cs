/*
 * Shows a scanned product's journey page bound to a VMScanProductJourney, sending hardware back,
 * navigation-bar back and ClosePage subscribers to the view model's StopShowing event and command,
 * and opening tapped links in a browser.
 */
using System;
using System.Threading.Tasks;
using GalteVio.ViewModels.Journey;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanProductJourneyPage : ContentPage
    {
        public VMScanProductJourney PageViewModel;
        /// <summary>
        /// Handlers are stored on the view model's StopShowing, not on the page, so they stay with
        /// the instance held when subscribing.
        /// </summary>
        public event EventHandler ClosePage
        {
            add
            {
                PageViewModel.StopShowing += value;
            }
            remove
            {
                PageViewModel.StopShowing -= value;
            }
        }
        public ScanProductJourneyPage()
        {
            InitializeComponent();
            // Runs before PageViewModel is assigned, so it cannot use the view model.
            LoadJourneyTemplate();
            PageViewModel = new VMScanProductJourney();
            BindingContext = PageViewModel;
        }
        protected override bool OnBackButtonPressed()
        {
            PageViewModel.StopShowingCommand?.Execute(this);
            // Returning true cancels the default back navigation; closing is left to the command.
            return true;
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.DisplayAlert("Mô tả", PageViewModel.ProductDescription, "Đóng");
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            try
            {
                // The tap's command parameter is parsed as a URI; a missing or malformed one
                // throws and is ignored below.
                Uri linkDia = new Uri(((TappedEventArgs)e).Parameter.ToString());
                await Xamarin.Essentials.Browser.OpenAsync(linkDia,
                    new Xamarin.Essentials.BrowserLaunchOptions
                    {
                        LaunchMode = Xamarin.Essentials.BrowserLaunchMode.External,
                        Flags = Xamarin.Essentials.BrowserLaunchFlags.PresentAsPageSheet
                    });
            }
            catch (Exception)
            {
            }
        }

        public async Task OpenBrowser(Uri uri)
        {
            try
            {
                // Launch failures are swallowed, so callers get no error.
                await Xamarin.Essentials.Browser.OpenAsync(uri, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch
            {
            }
        }

        private void NavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            // Same path as the hardware back button.
            PageViewModel.StopShowingCommand?.Execute(this);
        }
    }
}
