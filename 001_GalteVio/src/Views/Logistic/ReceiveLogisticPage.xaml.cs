/*
 * Shows the receive-logistic screen and ties NFC listening to it. Listening starts when the page
 * appears, and both exits (the nav-bar back button and the hardware back button) remove the
 * binding context's "NFCMessageReceived_ReceiveLogistic" subscription and stop listening before
 * leaving.
 */
using GalteVio.ViewModels;
using GalteVio.ViewModels.Logistic;
using Plugin.NFC;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Logistic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiveLogisticPage : ContentPage
    {
        public ReceiveLogisticPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {

            // Runs on a background task that is not awaited, so the page appears without waiting
            // for NFC to start.
            _ = Task.Run(() =>
           {
               CrossNFC.Current.StartListening();
           });
            base.OnAppearing();
        }

        private void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            // Removes only a subscription whose subscriber is this same BindingContext object.
            MessagingCenter.Instance.Unsubscribe<byte[]>(BindingContext, "NFCMessageReceived_ReceiveLogistic");
            _ = Task.Run(() =>
            {
                CrossNFC.Current.StopListening();
            });
            Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(BindingContext, "NFCMessageReceived_ReceiveLogistic");
            _ = Task.Run(() =>
            {
                CrossNFC.Current.StopListening();
            });
            // Leaves the base page to decide whether the back press is handled.
            return base.OnBackButtonPressed();
        }
    }
}
