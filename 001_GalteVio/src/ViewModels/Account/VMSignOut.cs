/*
 * Signs the user out as soon as the view model is constructed. If Setting.Instance.IsSignIn is
 * set, the stored is_sign_in property is cleared and saved, the in-memory flag is reset, and a
 * SignInChanged message is sent through MessagingCenter. Otherwise a fixed alert is shown. BtnOK
 * only closes the topmost Rg popup, if one is open.
 */
using System;

using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Views;
using Rg.Plugins.Popup.Services;

using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace GalteVio.ViewModels.Account
{
    class VMSignOut : BindingContextExtend.BindingExtent
    {

        ICommand btnOK;
        public VMSignOut()
        {

            // This call is not awaited, so the constructor returns before the properties are saved
            // or the alert is closed.
            SignOutAction();
            btnOK = new Command(btnOkAction);

        }

        public ICommand BtnOK
        {
            get => btnOK;
            set
            {
                SetProperty(ref btnOK, value);
            }
        }

        private void btnOkAction()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync(true);
            }
        }

        private async void SignOutAction()
        {
            if (Setting.Instance.IsSignIn)
            {
                Application.Current.Properties["is_sign_in"] = false;

                await Application.Current.SavePropertiesAsync();
                Setting.Instance.IsSignIn = false;
                // The sender argument is the string "changed", and the message name is the
                // description of the SignInChanged enum member.
                MessagingCenter.Instance.Send<string>("changed", EnumList.SharedPreferencesList.SignInChanged.GetDescription());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn vẫn chưa đăng nhập", "Đóng");
            }



        }
    }
}
