/*
 * Each button pushes another page (BaoChungPage or CauTrucDuLieuPage) onto the main navigation
 * stack, then removes this page, so moving between pages swaps the entry rather than stacking it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VeGiaiPhatPage : ContentPage
    {
        public VeGiaiPhatPage()
        {
            InitializeComponent();
        }

        private async void TrangTruoc_Click(object sender, EventArgs e)
        {
            await Application.Current.MainPage
                .Navigation.PushAsync(new BaoChungPage());
            // The push is awaited first, so this page is removed only once the new page is shown.
            Application.Current.MainPage.Navigation.RemovePage(this);
        }

        private async void TrangKeTiep_Click(object sender, EventArgs e)
        {
            await Application.Current.MainPage
                .Navigation.PushAsync(new CauTrucDuLieuPage());
            Application.Current.MainPage.Navigation.RemovePage(this);
        }
    }
}
