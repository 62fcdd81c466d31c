/*
 * Starts CrossNFC listening each time this page appears. When the user leaves by the nav-bar back
 * button or the hardware back button, it removes this page's NFC message subscription and stops
 * listening.
 */
using GalteVio.Views.Logistic;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using NFCForms = Plugin.NFC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogisticStickPage : ContentPage
    {
        protected override void OnAppearing()
        {

            // Queued on the thread pool and not awaited, so the page's appearance is not held up
            // by the NFC start call.
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StartListening();
            });
            base.OnAppearing();
        }

        public LogisticStickPage()
        {
            InitializeComponent();
        }

        private void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "NFCMessageReceived_LogisticStick");
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StopListening();
            });
            // Neither PopAsync nor the queued stop call is awaited, so the page may already be
            // leaving before listening ends.
            Navigation.PopAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "NFCMessageReceived_LogisticStick");
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StopListening();
            });
            return base.OnBackButtonPressed();
        }
    }
}
