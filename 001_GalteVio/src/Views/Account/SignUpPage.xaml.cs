using System;
using GalteVio.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        VMSignUp PageViewModel;

        public SignUpPage()
        {
            InitializeComponent();

            PageViewModel = new VMSignUp();
            // After the alert for a field is closed, the focus goes back to that field.
            PageViewModel.InvalidLastNameCallback = () => txtLastName.Focus();
            PageViewModel.InvalidFirstNameCallback = () => txtFirstName.Focus();
            PageViewModel.InvalidIdentifierCallback = () => txtCMND.Focus();
            PageViewModel.InvalidAddressCallback = () => txtAddress.Focus();
            PageViewModel.InvalidEmailCallback = () => txtEmail.Focus();
            PageViewModel.InvalidPhoneCallback = () => txtPhone.Focus();
            PageViewModel.InvalidPasswordCallback = () => txtPass.Focus();
            PageViewModel.InvalidConfirmPasswordCallback = () => txtConfirmPass.Focus();
            this.BindingContext = PageViewModel;
        }

        /// <summary>
        /// The user name is built from both names, so it is checked once both are filled in.
        /// </summary>
        private void Name_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(PageViewModel.TextLastName) && !string.IsNullOrWhiteSpace(PageViewModel.TextFirstName))
            {
                PageViewModel.UsernameCheckingCommand.Execute(null);
            }
        }
    }
}
