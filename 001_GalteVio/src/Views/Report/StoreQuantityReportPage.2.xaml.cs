namespace GalteVio.Views.Report
{
    using global::GalteVio.Model.NavigationBar;
    using Microsoft.AppCenter.Crashes;
    using BeldaNex;
    using SOLREREX.Logic.Resource;
    using GalteVio.ViewModels;
    using GalteVio.ViewModels.NavigationBar.NavigationBar;
    using TrueData.Common.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [XamlCompilation(options: XamlCompilationOptions.Compile)]
    public partial class StoreQuantityReportPage : ContentPage
    {
    }
}
