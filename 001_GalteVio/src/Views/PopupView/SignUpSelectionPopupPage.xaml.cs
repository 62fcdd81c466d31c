using System;
using GalteVio.Views.Account;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    /// <summary>
    /// Chooses the kind of account to register; collaborators register themselves on SignUpPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpSelectionPopupPage : PopupPage
    {
        public SignUpSelectionPopupPage()
        {
            InitializeComponent();
        }

        private async void btnCollaborator_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.RemovePageAsync(this);
            await Application.Current.MainPage.Navigation.PushAsync(new SignUpPage());
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
