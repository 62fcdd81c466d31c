/*
 * Modal page that shows a list of material codes bound to a view model, optionally prefilled with
 * a caption and an existing list, and hands that list back through Result when closed. NFC
 * listening starts whenever the page appears, and the view model's "MuitlRFIDResult" message
 * subscription is removed when it disappears.
 */
using Plugin.NFC;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.RFIDResult
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MuitlRFIDResultPage : ContentPage
    {
        private VMMuitlRFIDResult mMuitlRFIDResult;
        /// <summary>
        /// Tạo ra sự kiện để e dump data ra bên ngoài
        /// </summary>
        public event EventHandler<ObservableCollection<MMaNguyenLieu>> Result;
        public MuitlRFIDResultPage(string Content = null, ObservableCollection<MMaNguyenLieu> list = null)
        {
            InitializeComponent();
            mMuitlRFIDResult = new VMMuitlRFIDResult();
            BindingContext = mMuitlRFIDResult;
            if (!string.IsNullOrEmpty(Content))
            {
                txtContent.Text = Content;
            }
            // A null list makes the comparison false, so the view model keeps its own list, as it
            // does for an empty one.
            if (list?.Count > 0)
            {
                mMuitlRFIDResult.List = list;
            }
        }

        protected override void OnAppearing()
        {
            CrossNFC.Current.StartListening();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<byte[]>(mMuitlRFIDResult, "MuitlRFIDResult");
            base.OnDisappearing();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The sender string tells the caller which button closed the page; both buttons pass
            // the current list.
            Result?.Invoke("Result", mMuitlRFIDResult.List);
            await Navigation.PopModalAsync();
        }

        private async void btnNavBarBack_Clicked(object sender, EventArgs e)
        {
            Result?.Invoke("Close", mMuitlRFIDResult.List);
            await Navigation.PopModalAsync();
        }

    }
}
