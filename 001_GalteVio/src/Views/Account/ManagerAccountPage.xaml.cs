using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagerAccountPage : ContentPage
    {
        VMManagerAccount PageViewModel;

        public ManagerAccountPage(string rfid, int forType)
        {
            InitializeComponent();

            PageViewModel = new VMManagerAccount(rfid, forType);
            this.BindingContext = PageViewModel;
        }
    }
}
