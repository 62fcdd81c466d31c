using GalteVio.ViewModels.Journey;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
	public partial class JourneyWithoutScanPage : ContentPage
	{
		public VMProductJourneyWithoutScan PageViewModel;

		/// <summary>
		/// Subscribers attach directly to the view model's event, so PageViewModel must exist
		/// first; the constructor sets it.
		/// </summary>
		public event EventHandler ClosePageEvent
		{
			add => PageViewModel.OnClosePageEvent += value;
			remove => PageViewModel.OnClosePageEvent -= value;
		}

		public JourneyWithoutScanPage(String RFID)
		{
			InitializeComponent();
			this.PageViewModel = new VMProductJourneyWithoutScan(RFID);
			BindingContext = this.PageViewModel;
		}

		protected override bool OnBackButtonPressed()
		{
			// A null command is skipped, but popups are still closed below.
			PageViewModel.ClosePageCommand?.Execute(null);

			// If the scanning popup was opened first, the previous back button press does not pop the popup page
			if (PopupNavigation.Instance.PopupStack.Count > 0)
				PopupNavigation.Instance.PopAllAsync();

			// Returning true stops the default back navigation, so only the close command decides
			// how the page leaves.
			return true;
		}

		private void Button_Clicked(object sender, EventArgs e)
		{
			Application.Current.MainPage.DisplayAlert("Mô tả", PageViewModel.ProductDescription, "Đóng");
		}

		private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
		{
			var uri = new Uri("http://www.brand.example");
			await OpenBrowser(uri);
		}

		public async Task OpenBrowser(Uri uri)
		{
			try
			{
				// SystemPreferred opens an in-app browser where the platform offers one.
				await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
			}
			catch
			{
				// An unexpected error occured. No browser may be installed on the device.
			}
		}
	}
}
