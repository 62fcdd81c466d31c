using GalteVio.Models.Demo;
using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailInforUserPage : ContentPage
    {
        VMUserInformationDetail PageViewModel;

        public DetailInforUserPage(InfoUser infoUser)
        {
            InitializeComponent();

            PageViewModel = new VMUserInformationDetail(infoUser);
            this.BindingContext = PageViewModel;
        }
    }
}
