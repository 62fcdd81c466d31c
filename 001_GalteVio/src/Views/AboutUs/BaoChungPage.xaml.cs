/*
 * Xamarin.Forms page whose two button handlers open a neighbouring page and then drop this page,
 * so the navigation stack keeps the same depth.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.AboutUs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaoChungPage : ContentPage
	{
		public BaoChungPage()
		{
			InitializeComponent();
		}

		async void TrangTruoc_Click(object sender, System.EventArgs e)
		{
			await Application.Current.MainPage.Navigation.PushAsync(new GiaTriCotLoiPage());
			// This page is removed only after the push completes, so Back from the new page skips
			// it.
			Application.Current.MainPage.Navigation.RemovePage(this);
		}

		async void TrangKeTiep_Click(object sender, System.EventArgs e)
		{
			await Application.Current.MainPage.Navigation.PushAsync(new VeGiaiPhatPage());
			Application.Current.MainPage.Navigation.RemovePage(this);
		}
	}
}
