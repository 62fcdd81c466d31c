/*
 * A page whose two click handlers each push a new page (ThanhPhanThamGiaPage or GiaTriCotLoiPage)
 * onto the main page's navigation stack and then remove this page, so stepping between pages does
 * not grow the stack.
 */
using GalteVio.Common.Markups;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuMangPage : ContentPage
    {
        public SuMangPage()
        {
            InitializeComponent();
        }

        async void TrangTruoc_Click(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ThanhPhanThamGiaPage());
            // Removal runs after the awaited push, so Back from the new page skips this one.
            Application.Current.MainPage.Navigation.RemovePage(this);
        }

        async void TrangKeTiep_Click(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new GiaTriCotLoiPage());
            Application.Current.MainPage.Navigation.RemovePage(this);
        }
    }
}
