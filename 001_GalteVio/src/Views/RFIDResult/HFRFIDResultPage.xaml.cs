/*
 * Modal page that obtains a tag identifier and reports it to its opener through ResultEvent, or
 * reports dismissal through CloseEvent. NFC reads arrive as byte arrays in "ResultHFRFID"
 * MessagingCenter messages, which the page receives only between OnAppearing and OnDisappearing
 * and forwards as hex strings. A ZXing scan result is forwarded as text and closes the page. On
 * iOS a scan button restarts NFC listening, and it is hidden briefly after each read. A looping
 * pulse animation runs on the logo for the page's lifetime.
 */
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace GalteVio.Views.RFIDResult
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HFRFIDResultPage : ContentPage
    {
        public event EventHandler<string> ResultEvent;
        public event EventHandler CloseEvent;

        public HFRFIDResultPage(string textContent = null, string title = "")
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(textContent))
            {
                this.txtContent.Text = textContent;
            }

            if (!string.IsNullOrEmpty(title))
            {
                this.lblTitle.Text = title;
            }

            //logo animation
            Animation animLogo = new Animation();

            // Over one 4000 ms cycle the logo holds at scale 1 until 10%, shrinks to 0.9 by 50%,
            // then grows back to 1 by 100%.
            Animation scale1 = new Animation(d => scanLogo.Scale = d, 1, 0.9, Easing.Linear);
            Animation scale2 = new Animation(d => scanLogo.Scale = d, 0.9, 1, Easing.Linear);

            animLogo.Add(0.1, 0.5, scale1);
            animLogo.Add(0.5, 1, scale2);

            // The repeat callback always returns true, so the cycle loops at 16 ms frames; the
            // finished callback resets the scale to 1 when the animation ends.
            animLogo.Commit(this, "logoAnimation", 16, 4000, Easing.Linear, (v, c) => { scanLogo.Scale = 1; }, () => true);
        }

        protected override void OnAppearing()
        {
            // Subscribing here and unsubscribing in OnDisappearing means tag messages sent while
            // this page is not showing are not handled by it.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "ResultHFRFID", RequestRFIDTag);
            if (Common.Utils.CommonMethods.ValidateNFC())
            {
                Plugin.NFC.CrossNFC.Current.StartListening();
                if (Device.RuntimePlatform == Device.iOS)
                {
                    this.btnScan.IsVisible = true;
                }
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ResultHFRFID");
            base.OnDisappearing();
        }

        /// <summary>
        /// A null payload raises no ResultEvent, but the scan button is still hidden.
        /// </summary>
        private void RequestRFIDTag(byte[] stickID)
        {
            if (stickID != null)
            {
                ResultEvent?.Invoke(this, Common.Utils.CommonMethods.ByteArrayToHexString(stickID));
            }
            this.btnScan.IsVisible = false;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Returning false makes the timer fire once, so on iOS the button reappears 3.5
                // seconds after each read.
                Device.StartTimer(TimeSpan.FromMilliseconds(3500), () => {
                    this.btnScan.IsVisible = true;
                    return false;
                });
            }
        }
        private void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            CloseEvent?.Invoke(this, EventArgs.Empty);
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Returning true stops the default back handling, so the page raises CloseEvent and pops
        /// itself.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseEvent?.Invoke(this, EventArgs.Empty);
            Navigation.PopModalAsync();
            return true;
        }

        private void scanView_OnScanResult(ZXing.Result result)
        {
            // The event and the modal pop are run on the main thread because both touch the UI.
            Device.BeginInvokeOnMainThread(() =>
            {
                ResultEvent?.Invoke(this, result.Text);
                Navigation.PopModalAsync();
            });
        }

        private void btnCallEnter_Clicked(object sender, EventArgs e)
        {
            var enterCamera = new EnterRFIDPopup();
            PopupNavigation.Instance.PushAsync(enterCamera, true);
            enterCamera.Result += EnterrRFID_Result;
        }

        private void EnterrRFID_Result(object sender, ObservableCollection<string> e)
        {
        }

        private void btnScan_Clicked(object sender, EventArgs e)
        {
            if (Common.Utils.CommonMethods.ValidateNFC())
            {
                // Stopping before starting restarts the NFC session even if one is already active.
                Plugin.NFC.CrossNFC.Current.StopListening();
                Plugin.NFC.CrossNFC.Current.StartListening();
                this.btnScan.IsVisible = true;
            }
        }
    }
}
