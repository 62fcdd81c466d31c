/*
 * Backs a sign-in screen where the view binds Username and Password and triggers SignInCommand.
 * The handler checks that both fields are non-empty, shows a busy popup, and sends the credentials
 * to the login endpoint on a pool thread. On success the first returned user record is copied into
 * Application.Current.Properties and saved, Setting.Instance.IsSignIn is set, the page is popped,
 * and every MainPage still on the navigation stack has its home view model refreshed. On failure a
 * translated alert is shown, and in both cases the popup is then removed on the main thread.
 * SignUpCommand opens a sign-up selection popup instead.
 */
using Newtonsoft.Json.Linq;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models.Account;
using GalteVio.Views;
using GalteVio.Views.PopupView;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Account
{
    /// <summary>
    /// Every property setter in this view model routes through the inherited SetProperty.
    /// </summary>
    public class VMSignIn : BindingContextExtend.BindingExtent
    {
        string _username = "";
        public string Username
        {
            get => _username;
            set
            {
                SetProperty(ref _username, value);
            }
        }

        string _password = "";
        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
            }
        }

        ICommand _signInCommand;
        public ICommand SignInCommand
        {
            get => _signInCommand;
            set
            {
                SetProperty(ref _signInCommand, value);
            }
        }

        ICommand _signUpCommand;
        public ICommand SignUpCommand
        {
            get => _signUpCommand;
            set
            {
                SetProperty(ref _signUpCommand, value);
            }
        }

        /// <summary>
        /// Both commands are created once here; nothing in this class assigns them again.
        /// </summary>
        public VMSignIn()
        {
            SignInCommand = new Command(SignInAction);
            SignUpCommand = new Command(SignUpAction);

        }

        /// <summary>
        /// The try block covers only the validation and the popup push; the work inside Task.Run
        /// runs after this method has already returned.
        /// </summary>
        private async void SignInAction()
        {
            try
            {
                #region Kiểm tra nhập thông tin

                // Username is checked before Password, so with both empty only the username
                // warning appears. Each branch returns before the busy popup is pushed.
                if (string.IsNullOrEmpty(Username))
                {
                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    App.translateMarkup.GetTranslate("PleaseEnterUsernameMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                    return;
                }
                else if (string.IsNullOrEmpty(Password))
                {
                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    App.translateMarkup.GetTranslate("PleaseEnterPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                    return;
                }
                #endregion

                // popup loading

                BusyPopupPage popupBusy = new BusyPopupPage();
                // The popup is pushed before the background work starts and is removed at the end
                // of the main-thread callback, whichever branch that callback takes.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupBusy);

                // The request call is synchronous: it fills returnWhat through ref and returns a
                // bool. It is therefore started on a pool thread so the UI thread stays free.
                _ = Task.Run(delegate
                {
                    Models.Account.MSignIn_response returnWhat = new Models.Account.MSignIn_response();
                    // rs reports whether the request call itself succeeded, while
                    // returnWhat.isSuccess is the server's own verdict; both are tested below. The
                    // URL is the description attached to the enum member.
                    bool rs = request.Requests<Models.Account.MSignIn_response, Models.Account.MSignIn_Request>(ref returnWhat, EnumList.API_URL.api_user_login.GetDescription(),
                        new Models.Account.MSignIn_Request()
                        {
                            username = Username,
                            password = Password
                        });

                    // Properties, navigation and alerts all touch UI state, so result handling is
                    // marshalled back to the main thread.
                    Device.BeginInvokeOnMainThread(async delegate
                    {
                        // Only the first element of data is read for every stored value.
                        if (rs && returnWhat.isSuccess && returnWhat.data != null)
                        {

                            // SavePropertiesAsync below persists these keys. VMSignOut later
                            // clears only is_sign_in.
                            Application.Current.Properties["is_sign_in"] = true;
                            Application.Current.Properties["Id"] = returnWhat.data.FirstOrDefault().Id;
                            Application.Current.Properties["ForType"] = returnWhat.data.FirstOrDefault().ForType;
                            Application.Current.Properties["HoDem"] = returnWhat.data.FirstOrDefault().HoDem;
                            Application.Current.Properties["Ten"] = returnWhat.data.FirstOrDefault().Ten;
                            Application.Current.Properties["ForGroup"] = returnWhat.data.FirstOrDefault().ForGroup;
                            Application.Current.Properties["ForManager"] = returnWhat.data.FirstOrDefault().ForManager;
                            Application.Current.Properties["IsAdmin"] = returnWhat.data.FirstOrDefault().IsAdmin;
                            await Application.Current.SavePropertiesAsync();

                            // The in-memory flag is set after the properties are saved. VMSignOut
                            // tests this flag, not the stored property.
                            Setting.Instance.IsSignIn = true;
                            // The sign-in page is popped before the home refresh is queued.
                            await Application.Current.MainPage.Navigation.PopAsync();

                            // This is queued onto the main thread again after the pop has
                            // completed.
                            Device.BeginInvokeOnMainThread(delegate
                            {
                                #region  Realtime IsVisible Thoat

                                // IsVisibleDangXuat is called on each MainPage instance left on
                                // the stack. The cast assumes that page's BindingContext is a
                                // VMHome.
                                foreach (Page item in Application.Current.MainPage.Navigation.NavigationStack)
                                {
                                    if (item.GetType() == typeof(Views.MainPage))
                                    {
                                        ((item as Views.MainPage).BindingContext as Home.VMHome).IsVisibleDangXuat();
                                    }
                                }



                                #endregion
                            });

                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                           App.translateMarkup.GetTranslate("FailToLoginMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                        }
                        // This line is reached after the awaits of either branch complete.
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(popupBusy);

                    });

                });
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Opens the sign-up selection popup, passing true through to PushOneRgPopup. Any exception
        /// is caught, and its ToString result is discarded.
        /// </summary>
        private async void SignUpAction()
        {
            try
            {
                await ExtensionMethods.PushOneRgPopup(new Views.PopupView.SignUpSelectionPopupPage(),true);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
