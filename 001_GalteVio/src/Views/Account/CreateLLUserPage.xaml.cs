using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateLLUserPage : ContentPage
    {
        VMCreateLLUser PageViewModel;

        public CreateLLUserPage()
        {
            InitializeComponent();

            PageViewModel = new VMCreateLLUser();
            // The failed check moves the focus to its field.
            PageViewModel.FocusNameLogin = () => txtNameLogin.Focus();
            PageViewModel.FocusFirsrName = () => txtLastName.Focus();
            PageViewModel.FocusName = () => txtFirstName.Focus();
            PageViewModel.FocusNumberPhone = () => txtNumberPhone.Focus();
            PageViewModel.FocusEmail = () => txtEmail.Focus();
            PageViewModel.FocusPassWord = () => txtPassWord.Focus();
            PageViewModel.FocusConfirmPassWord = () => txtConfirmPassWord.Focus();
            this.BindingContext = PageViewModel;
        }

        private void txtNameLogin_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(PageViewModel.NameLogin))
            {
                PageViewModel.CheckUserName();
            }
        }
    }
}
