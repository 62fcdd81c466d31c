/*
 * Ties NFC listening to this page's lifetime. Appearing starts the shared CrossNFC listener. Both
 * back paths, the nav-bar button and the hardware back button, drop this page's byte-array NFC
 * message subscription and stop listening before leaving.
 */
using System;
using System.Threading.Tasks;
using NFCForms = Plugin.NFC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Logistic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildExportLogisticPage : ContentPage
    {
        protected override void OnAppearing()
        {
            // Runs StartListening on a thread-pool thread without awaiting it, so base.OnAppearing
            // proceeds before listening has begun.
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StartListening();
            });
            base.OnAppearing();
        }

        public ChildExportLogisticPage()
        {
            InitializeComponent();
        }

        private void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            // Unsubscribe matches on the subscriber instance, so only a subscription registered
            // with this page as subscriber is removed.
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "NFCMessageReceived_ChildExportLogistic");
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StopListening();
            });
            Navigation.PopAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "NFCMessageReceived_ChildExportLogistic");
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StopListening();
            });
            return base.OnBackButtonPressed();
        }
    }
}
