/*
 * Code-behind for a password-change page: the constructor builds the XAML controls and binds a new
 * view model, and three click handlers each toggle masking on one password entry. Each handler
 * flips IsPassword and sets its own button's text to one of two glyph strings, so the button text
 * tracks that entry's state.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.ViewModels.Account;

namespace GalteVio.Views.Account
{
    public partial class ChangePasswordPage : ContentPage
    {

        private VMChangePassword vmPageViewModel;

        public ChangePasswordPage()
        {
            // Creates the named entries and buttons that the click handlers read and change.
            InitializeComponent();

            vmPageViewModel = new VMChangePassword();
            // XAML bindings on this page resolve against this view-model instance.
            BindingContext = vmPageViewModel;
        }

        private void btnShowPass_Clicked(object sender, System.EventArgs e)
        {
            // A masked entry becomes visible and its button gets the first glyph; a visible entry
            // is masked again and gets the second.
            if (txtNewPassword.IsPassword)
            {
                txtNewPassword.IsPassword = !txtNewPassword.IsPassword;
                btnShowPass.Text = "\uF070";
            }
            else {
                txtNewPassword.IsPassword = !txtNewPassword.IsPassword;
                btnShowPass.Text = "\uF06E";
            }


        }

        private void btnShowPassCF_Clicked(object sender, System.EventArgs e)
        {
            // Same toggle as the new-password handler, applied to the confirm entry.
            if (txtConfirmPassword.IsPassword)
            {
                txtConfirmPassword.IsPassword = !txtConfirmPassword.IsPassword;
                btnShowPassCF.Text = "\uF070";
            }
            else
            {
                txtConfirmPassword.IsPassword = !txtConfirmPassword.IsPassword;
                btnShowPassCF.Text = "\uF06E";
            }


        }

        private void btnShowCurPass_Clicked(object sender, System.EventArgs e)
        {
            // Same toggle again, for the current-password entry.
            if (txtCurrentPassword.IsPassword)
            {
                txtCurrentPassword.IsPassword = !txtCurrentPassword.IsPassword;
                btnShowCurPass.Text = "\uF070";
            }
            else
            {
                txtCurrentPassword.IsPassword = !txtCurrentPassword.IsPassword;
                btnShowCurPass.Text = "\uF06E";
            }


        }
    }
}
