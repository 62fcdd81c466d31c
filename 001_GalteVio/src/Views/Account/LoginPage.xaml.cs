using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        VMSignIn PageViewModel;

        public LoginPage()
        {
            InitializeComponent();

            PageViewModel = new VMSignIn();
            this.BindingContext = PageViewModel;
        }
    }
}
