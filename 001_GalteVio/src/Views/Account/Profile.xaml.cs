using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    /// <summary>
    /// The flyout menu's profile entry; its view model has no members yet.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        public Profile()
        {
            InitializeComponent();

            BindingContext = new VMProfile();
        }
    }
}
