namespace GalteVio.Views.Demo
{
    using global::Xamarin.CommunityToolkit.Extensions;
    using global::Xamarin.Essentials;
    using global::Xamarin.Forms;
    using GalteVio.Resources;

    /// <summary>
    /// The scan product journey page.
    /// </summary>
    public partial class ScanProductJourneyPage
        : ContentPage
    {
    }
}
