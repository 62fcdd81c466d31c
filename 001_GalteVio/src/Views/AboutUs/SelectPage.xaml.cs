/*
 * A menu page in which each tap handler pushes a new instance of one page onto this page's
 * navigation stack, and a button pops a page from the stack of the application's main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPage : ContentPage
    {
        public SelectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each tap builds a fresh page instance, and PushAsync is not awaited, so the handler
        /// returns before the transition finishes.
        /// </summary>
        void SuMang_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SuMangPage());
        }

        void ThanhPhan_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ThanhPhanThamGiaPage());
        }

        void BoiCanh_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MainPage());
        }

        void GiaTri_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new GiaTriCotLoiPage());
        }

        void BaoChung_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BaoChungPage());
        }

        void GiaiPhat_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new VeGiaiPhatPage());
        }

        void DuLieu_Tap(object sender, EventArgs e)
        {
            Navigation.PushAsync(new CauTrucDuLieuPage());
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Pops through the application's main page rather than through this page's own
            // Navigation property.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
