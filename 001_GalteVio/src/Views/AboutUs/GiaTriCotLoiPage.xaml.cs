/*
 * Xamarin.Forms code-behind page whose two click handlers each push a neighbouring page, then
 * remove this one, so navigation stack depth stays the same.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaTriCotLoiPage : ContentPage
    {
        public GiaTriCotLoiPage()
        {
            InitializeComponent();
        }
        private async void TrangTruoc_Click(object sender, System.EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new SuMangPage());
            // Removal runs after the awaited push, so this page is no longer on top when removed,
            // and back navigation skips it.
            Application.Current.MainPage.Navigation.RemovePage(this);
        }

        private async void TrangKeTiep_Click(object sender, System.EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new BaoChungPage());
            Application.Current.MainPage.Navigation.RemovePage(this);
        }
    }
}
