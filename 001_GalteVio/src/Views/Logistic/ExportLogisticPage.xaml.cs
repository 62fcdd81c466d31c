/*
 * Starts the shared CrossNFC listener whenever the page appears. On either the nav-bar back button
 * or the hardware back button, it removes the BindingContext's NFC message subscription and stops
 * listening before navigating back.
 */
using System;
using System.Threading.Tasks;
using NFCForms = Plugin.NFC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Logistic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportLogisticPage : ContentPage
    {
        protected override void OnAppearing()
        {

            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StartListening();
            });
            base.OnAppearing();
        }

        public ExportLogisticPage()
        {
            InitializeComponent();
        }

        private void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            // The subscriber key here is BindingContext rather than the page, so only a
            // subscription registered with that bound object as subscriber is removed.
            MessagingCenter.Instance.Unsubscribe<byte[]>(BindingContext, "NFCMessageReceived_ExportLogistic");
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StopListening();
            });
            Navigation.PopAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(BindingContext, "NFCMessageReceived_ExportLogistic");
            Task.Run(() =>
            {
                NFCForms.CrossNFC.Current.StopListening();
            });
            // Returning the base result keeps the default back navigation. StopListening was only
            // queued above, so it may finish after the page is popped.
            return base.OnBackButtonPressed();
        }
    }
}
