/*
 * Backs a form that creates a sub-account under the signed-in user. Bound properties hold the
 * login name, names, phone, email and password pair, and the view supplies the Focus callbacks so
 * validation can move focus to the field that failed. CheckUserName asks the server whether the
 * login name is free and takes over any different name the server returns. ConfirmCommand runs
 * Validation first, and only when it passes posts the account on a background thread behind a busy
 * popup, then reports the result and leaves the page on success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalteVio.Common.Utils;
using GalteVio.Models.Account;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Account
{
    public class VMCreateLLUser : BindingExtent
    {
        /// <summary>
        /// Set by the view; Validation invokes at most one of these per tap, and the
        /// null-conditional calls let any of them stay unset.
        /// </summary>
        public Action FocusNameLogin;
        public Action FocusFirsrName;
        public Action FocusName;
        public Action FocusNumberPhone;
        public Action FocusEmail;
        public Action FocusPassWord;
        public Action FocusConfirmPassWord;
        #region property

        private string _firstNameLogin;

        private string _lastName;

        private string _firstName;

        private string _numberPhone;

        private string _email;

        private string _passWord;

        private string _confirmPassWord;

        private bool _isVisibleText;
        #endregion

        public int ForType = 2;
        #region constructor
        public VMCreateLLUser()
        {
            ConfirmCommand = new AsyncCommand(ConfirmAction);
        }

        #endregion

        #region public property

        public string NameLogin
        {
            get => _firstNameLogin;
            set
            {
                // Every assignment passes through RemoveSign4VietnameseString and loses all
                // spaces, so "an na" is stored as "anna"; OnPropertyChanged is raised each time
                // rather than through SetProperty, so the view is told even when the text is
                // unchanged.
                _firstNameLogin = value.RemoveSign4VietnameseString().Replace(" ", "");
                OnPropertyChanged();
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                SetProperty(ref _lastName, value);
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                SetProperty(ref _firstName, value);
            }
        }

        public string NumberPhone
        {
            get => _numberPhone;
            set
            {
                SetProperty(ref _numberPhone, value);
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
            }
        }

        public string PassWord
        {
            get => _passWord;
            set
            {
                SetProperty(ref _passWord, value);
                // Editing the password only hides the mismatch message; the message is
                // re-evaluated only when the confirmation changes.
                IsVisibleText = false;
            }
        }

        public string ConfirmPassWord
        {
            get => _confirmPassWord;
            set
            {
                SetProperty(ref _confirmPassWord, value);
                // Both sides go through IsNullOrEmptyThen("") and ToString() before comparing, so
                // with PassWord "abc" a confirmation of "ab" shows the message and "abc" hides it.
                IsVisibleText = PassWord.IsNullOrEmptyThen("").ToString() != ConfirmPassWord.IsNullOrEmptyThen("").ToString();
            }
        }

        public bool IsVisibleText
        {
            get => _isVisibleText;
            set
            {
                SetProperty(ref _isVisibleText, value);
            }
        }

        public ICommand ConfirmCommand { get; set; }
        #endregion

        #region function

        public async void CheckUserName()
        {
            // request.Requests fills its model through a ref parameter and returns a bool
            // directly, so the lookup is moved off the UI thread here.
            await Task.Run(new Action(() =>
            {
                MCheckName_RS model = new MCheckName_RS();
                bool rs = request.Requests<MCheckName_RS, MCheckName_RQ>(ref model, "/api/User/CheckUserName", new MCheckName_RQ { UserName = NameLogin });
                // The result is applied on the main thread because NameLogin is bound to the view.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Replaces the name only when the call succeeded, data has an entry and its
                    // first entry differs; entering "anna" with a reply of ["anna1"] sets "anna1",
                    // which runs the setter's normalizing again, and shows a 3000 ms toast.
                    if (rs && model.data.Count > 0 && NameLogin != model.data.FirstOrDefault())
                    {
                        NameLogin = model.data.FirstOrDefault();
                        await Application.Current.MainPage.DisplayToastAsync(App.translateMarkup.GetTranslate("UsernameExistedAutoChangeMessage") + model.data.FirstOrDefault(), 3000);
                    }
                });
            }));
        }

        /// <summary>
        /// click confirm button action
        /// </summary>
        /// <returns></returns>
        private async Task ConfirmAction()
        {
            #region check logic

            // On failure Validation has already shown its alert and moved focus, so nothing more
            // happens here.
            if (Validation())
            {
                BusyPopupPage busyPopUp = new BusyPopupPage();
                // The popup is pushed before the background work and removed inside it once
                // Requests returns, so it covers the whole server call.
                await PopupNavigation.Instance.PushAsync(busyPopUp);
                await Task.Run(async () =>
                {
                    MLowLevelUser_RS model = new MLowLevelUser_RS();
                    // The owner is the id stored under Application.Current.Properties["Id"],
                    // turned to a string, and ForType is sent as null.
                    bool rs = request.Requests<MLowLevelUser_RS, MLowLevelUser_RQ>(ref model, "/api/User/CreateUserThuCap", new MLowLevelUser_RQ { Email = Email, UserName = NameLogin, ForType = null, guidUser = Application.Current.Properties["Id"]?.ToString(), HoDem = LastName, Password = PassWord, SoDienThoai = NumberPhone, Ten = FirstName });
                    await PopupNavigation.Instance.RemovePageAsync(busyPopUp);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A failed call and a reply with isSuccess false both lead to
                        // AddAccountFailMessage; only both succeeding shows the success text.
                        Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), rs ? model.isSuccess ? App.translateMarkup.GetTranslate("AddAccountSuccessMessage") : App.translateMarkup.GetTranslate("AddAccountFailMessage") : App.translateMarkup.GetTranslate("AddAccountFailMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                        if (rs && model.isSuccess)
                        {
                            // The page is left only on success, so after a failure the entered
                            // values stay for another try.
                            Application.Current.MainPage.Navigation.PopAsync();
                        }
                    });
                });
            }
            #endregion
        }

        /// <summary>
        /// validation input
        /// </summary>
        /// <returns></returns>
        private bool Validation()
        {
            // Dots and commas are removed only for checking, so "090.123,4567" is tested as
            // "0901234567" while NumberPhone is sent as typed.
            var phone = string.IsNullOrEmpty(NumberPhone) ? string.Empty : NumberPhone.Replace(".", "").Replace(",", "");
            // Checks run in form order and stop at the first failure, so one alert and one focus
            // callback fire per tap.
            if (string.IsNullOrEmpty(NameLogin))
            {
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyUsernameMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusNameLogin?.Invoke();
                return false;
            }
            else if (string.IsNullOrEmpty(LastName))
            {
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyLastNameMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusFirsrName?.Invoke();
                return false;
            }
            else if (string.IsNullOrEmpty(FirstName))
            {
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyFirstNameMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusName?.Invoke();
                return false;
            }
            else if (string.IsNullOrEmpty(phone) || !phone.IsPhoneNumber())
            {
                // Empty and malformed input share this branch but get different messages:
                // EmptyPhoneMessage for empty, InvalidPhoneMessage when IsPhoneNumber fails.
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), string.IsNullOrEmpty(phone) ? App.translateMarkup.GetTranslate("EmptyPhoneMessage") : App.translateMarkup.GetTranslate("InvalidPhoneMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusNumberPhone?.Invoke();
                return false;
            }
            else if (string.IsNullOrEmpty(Email) || !Email.IsEmailValid())
            {
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), string.IsNullOrEmpty(Email) ? App.translateMarkup.GetTranslate("EmptyEmailMessage") : App.translateMarkup.GetTranslate("InvalidEmailMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusEmail?.Invoke();
                return false;
            }
            else if (string.IsNullOrEmpty(PassWord))
            {
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusPassWord?.Invoke();
                return false;
            }
            else if (PassWord.IsNullOrEmptyThen("").ToString() != ConfirmPassWord.IsNullOrEmptyThen("").ToString())
            {
                Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("PasswordNotMatchMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusConfirmPassWord?.Invoke();
                return false;
            }
            return true;
        }
        #endregion
    }
}
