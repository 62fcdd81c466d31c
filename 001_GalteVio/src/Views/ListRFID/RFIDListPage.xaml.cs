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
        public RFIDListPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            // StopListening runs on a worker thread and is not awaited, so the page may close
            // before reading stops.
            Task.Run(() =>
            {
                CrossNFC.Current.StopListening();
            });
            base.OnDisappearing();
        }
    }
}
