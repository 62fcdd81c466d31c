/*
 * Page whose two buttons move to a neighbouring page: each handler pushes the new page on the main
 * navigation stack, then removes this one.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThanhPhanThamGiaPage : ContentPage
    {
        public ThanhPhanThamGiaPage()
        {
            InitializeComponent();
        }

        async void TrangTruoc_Click(System.Object sender, System.EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new MainPage());
            // Removed only after the push completes, so this page no longer sits beneath the new
            // one in the stack.
            Application.Current.MainPage.Navigation.RemovePage(this);

        }
        async void TrangKeTiep_Click(System.Object sender, System.EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new SuMangPage());
            Application.Current.MainPage.Navigation.RemovePage(this);
        }
    }
}
