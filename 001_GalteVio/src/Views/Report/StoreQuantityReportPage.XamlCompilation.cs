namespace GalteVio.Views.Report
{
    using BeldaNex;
    using GalteVio.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoreQuantityReportPage : ContentPage
    {
    }
}
