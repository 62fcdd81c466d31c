/*
 * Changes the signed-in user's password through /api/User/UpdatePassword. ConfirmCommand runs
 * Validaion, which checks the fields in order and stops at the first failure. Each failed check
 * shows an alert, and closing it invokes the matching Invalid…Callback so the page can respond.
 * When every check passes, a busy popup covers a background request, and the result alert is
 * posted to the main thread. On success, closing that alert pops the page.
 */
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Models.Account;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Account
{
    public class VMChangePassword : BindingExtent
    {
        public Action FocusName;
        public Action FocusMail;
        public Action FocusPhone;
        public Action FocusPassWord;
        public Action FocusConfirmPassWord;

        public VMChangePassword()
        {
            ConfirmCommand = new Command(ConfirmAction);
        }

        /// <summary>
        /// The password setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        private string _currentPassword;
        public string CurrentPassword
        {
            get
            {
                return _currentPassword;
            }
            set
            {
                _currentPassword = value;
                OnPropertyChanged(nameof(CurrentPassword));
            }
        }

        private string _newPassword;
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged(nameof(ConfirmPassword));
            }
        }

        public ICommand ConfirmCommand { get; set; }

        /// <summary>
        /// Assigned by the page and invoked with ?., so leaving any of them null is allowed.
        /// </summary>
        public Action InvalidCurrentPasswordCallback;
        public Action InvalidNewPasswordCallback;
        public Action InvalidConfirmPasswordCallback;
        /// <summary>
        /// Order: current empty, new empty, new not strong, new differs from confirm. Both
        /// new-password failures call InvalidNewPasswordCallback. For example, a non-empty
        /// NewPassword that fails IsStrongPassword shows InvalidPasswordMessage and skips the match
        /// check.
        /// </summary>
        private bool Validaion()
        {
            if (CurrentPassword.IsEmptyOrWhiteSpaceOrNull())
            {
                ExtensionMethods.AlertMessage(Xamarin.Forms.Application.Current.MainPage,
                    App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyCurrentPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"),
                    () =>
                    {
                        InvalidCurrentPasswordCallback?.Invoke();
                    });
                return false;

            }
            if (NewPassword.IsEmptyOrWhiteSpaceOrNull())
            {
                ExtensionMethods.AlertMessage(Xamarin.Forms.Application.Current.MainPage,
                    App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyNewPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"),
                    () =>
                    {
                        InvalidNewPasswordCallback?.Invoke();
                    });
                return false;
            }
            if (!NewPassword.IsStrongPassword())
            {
                ExtensionMethods.AlertMessage(Xamarin.Forms.Application.Current.MainPage,
                    App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("InvalidPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"),
                    () =>
                    {
                        InvalidNewPasswordCallback?.Invoke();
                    });
                return false;
            }
            // An ordinal, case-sensitive comparison: "Abc" and "abc" count as a mismatch, and a
            // null ConfirmPassword never matches a non-empty NewPassword.
            if (NewPassword != ConfirmPassword)
            {
                ExtensionMethods.AlertMessage(Xamarin.Forms.Application.Current.MainPage,
                    App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("PasswordNotMatchMessage"), App.translateMarkup.GetTranslate("CloseButton"),
                    () =>
                    {
                        InvalidConfirmPasswordCallback?.Invoke();
                    });
                return false;
            }

            return true;
        }

        private async void ConfirmAction()
        {
            if (Validaion())
            {
                var busyPopup = new BusyPopupPage();
                // The busy popup is pushed before the request and removed only after the
                // background task returns.
                await ExtensionMethods.PushOneRgPopup(busyPopup);

                await Task.Run(async () =>
                {
                    MBase Model = new MBase();
                    // Model is filled by ref; success needs both the return value and
                    // Model.isSuccess. GuidUser comes from the Id entry in
                    // Application.Current.Properties.
                    bool rs = request.Requests(ref Model, "/api/User/UpdatePassword", new MPasswordUpdate_RQ()
                    {
                        GuidUser = global::Xamarin.Forms.Application.Current.Properties["Id"]?.ToString(),
                        Password = CurrentPassword,
                        NewPassword = NewPassword,
                        ReNewPassword = ConfirmPassword
                    });
                    if (rs == true && Model.isSuccess == true)
                    {
                        // Alerts are posted to the main thread because this code runs inside
                        // Task.Run.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ExtensionMethods.AlertMessage(Xamarin.Forms.Application.Current.MainPage,
                                App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("CompletePasswordChangeMessage"), App.translateMarkup.GetTranslate("CloseButton"),
                                () => { App.Current.MainPage.Navigation.PopAsync(); });
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // On failure the server's message is shown and the page stays open.
                            Xamarin.Forms.Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                        });
                    }
                });

                await ExtensionMethods.RemoveRgPopup(busyPopup);
            }
        }
        private void TroveAction()
        {
            App.Current.MainPage.Navigation.PopAsync();
        }
    }
}
