/*
 * Shows the scan product journey screen, giving it a view model built from the scan response
 * passed in, so its bindings see that journey data.
 */
using GalteVio.Common.Models.BodyResponses;
using GalteVio.Views.Journey.ViewModels;
using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        #region -- Constructor --
        public ScanProductJourneyPage(ScanProductResponse response)
        {
            InitializeComponent();

            // view model
            BindingContext = new ScanProductJourneyViewModel(response);
        }
        #endregion
    }
}
