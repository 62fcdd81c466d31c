using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LLUserManagerPage : ContentPage
    {
        /// <summary>
        /// Public so the detail page can reload this list after deleting a user.
        /// </summary>
        public VMLLUserManager listUserManager;

        public LLUserManagerPage()
        {
            InitializeComponent();

            listUserManager = new VMLLUserManager();
            this.BindingContext = listUserManager;
        }
    }
}
