/*
 * Stops NFC listening when the page disappears and restarts it when the page reappears; the flag
 * means the first appearance starts nothing.
 */
using System.Threading.Tasks;
using Plugin.NFC;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ListRFID
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RFIDListPage : ContentPage
    {
        private bool _listeningStopped;

        public RFIDListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_listeningStopped)
            {
                _listeningStopped = false;
                CrossNFC.Current.StartListening();
            }
        }

        protected override void OnDisappearing()
        {
            _listeningStopped = true;
            // StopListening runs on a thread-pool task that is not awaited, so navigation proceeds
            // without waiting for it.
            Task.Run(() =>
            {
                CrossNFC.Current.StopListening();
            });
            base.OnDisappearing();
        }
    }
}
