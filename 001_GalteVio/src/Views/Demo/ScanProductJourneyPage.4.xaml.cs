namespace GalteVio.Views.Demo
{
    using global::Xamarin.CommunityToolkit.Extensions;
    using global::Xamarin.Essentials;
    using global::Xamarin.Forms;
    using GalteVio.Domain.Trace;
    using GalteVio.Managers;
    using GalteVio.Managers.Tags;
    using GalteVio.Resources;
    using GalteVio.Services.Helpers;
    using GalteVio.Services.Infrastructure;
    using GalteVio.Services.LocalAPI;
    using GalteVio.Services.RemoteAPI;
    using GalteVio.Services.SelectedBatch;
    using GalteVio.Views.Components;
    using GalteVio.Views.Tag;

    /// <summary>
    /// The scan product journey page.
    /// </summary>
    public partial class ScanProductJourneyPage
        : ContentPage
    {
    }
}
