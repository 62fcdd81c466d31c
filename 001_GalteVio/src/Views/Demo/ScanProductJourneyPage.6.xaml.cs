/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using GalteVio.ViewModels.Demo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Demo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScanProductJourneyPage : ContentPage
	{
		public ScanProductJourneyPage()
		{
			// Builds the XAML-declared controls; without this call the page shows nothing.
			InitializeComponent();
		}
	}
}
