/*
 * Xamarin.Forms page whose back handler opens VeGiaiPhatPage and then takes itself out of the
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CauTrucDuLieuPage : ContentPage
    {  
        
        public CauTrucDuLieuPage()
        {
            InitializeComponent();
        }

        private async void TrangTruoc_Click(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new VeGiaiPhatPage());
            // This runs only after the awaited push finishes, so VeGiaiPhatPage takes this page's
            // place in the stack instead of sitting above it.
            Application.Current.MainPage.Navigation.RemovePage(this);
        }

        private void TrangKeTiep_Click(object sender, EventArgs e)
        {
            
        }
    }
}
