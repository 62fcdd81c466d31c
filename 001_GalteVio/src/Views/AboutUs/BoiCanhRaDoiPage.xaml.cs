/*
 * Code-behind for a content page whose forward button pushes the next page, then removes this page
 * from the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void TrangTruoc_Click(object sender, EventArgs e)
        {
        }

        private async void TrangKeTiep_Click(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ThanhPhanThamGiaPage());
            // This runs only after the push completes, so going back skips this page.
            Application.Current.MainPage.Navigation.RemovePage(this);

        }
    }
}
