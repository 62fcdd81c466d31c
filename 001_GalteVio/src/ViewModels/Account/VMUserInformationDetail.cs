/*
 * Backs a user-detail screen: it holds the selected user, the signed-in creator's name and an
 * admin flag read from Application.Current.Properties, and commands for changing roles and
 * deactivating the account. Deactivation goes from a confirmation popup to a busy popup and then
 * to a delete request on a background thread. The result is shown back on the main thread; on
 * success, the user-management page beneath is refreshed and the detail page is popped.
 */
using GalteVio.Common.Utils;
using GalteVio.Models.Account;
using GalteVio.Models.Demo;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.Account;
using GalteVio.Views.PopupView;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Account
{
    public class VMUserInformationDetail : BindingExtent
    {
        InfoUser _infoUser;
        public InfoUser InfoUser
        {
            get { return _infoUser; }
            set { SetProperty(ref _infoUser, value); }
        }
        private string _nameUserCreate;
        public string NameUserCreate
        {
            get { return _nameUserCreate; }
            set { SetProperty(ref _nameUserCreate, value); }
        }
        private bool _isNotAdmin;
        public bool IsNotAdmin
        {
            get { return _isNotAdmin; }
            set { SetProperty(ref _isNotAdmin, value); }
        }
        public ICommand SetRoleForUser { get; set; }
        private ICommand _deactivateCommand;
        public ICommand DeactivateCommand
        {
            get { return _deactivateCommand; }
            set { SetProperty(ref _deactivateCommand, value); }
        }
        /// <summary>
        /// The indexers need the keys HoDem, Ten and IsAdmin to be present, and IsAdmin must hold a
        /// bool for the cast to succeed.
        /// </summary>
        public VMUserInformationDetail(InfoUser info)
        {
            InfoUser=info;
            // Joins the two stored name parts with a single space.
            NameUserCreate = Application.Current.Properties["HoDem"].ToString()
                + " " + Application.Current.Properties["Ten"].ToString();
            IsNotAdmin = !(bool)Application.Current.Properties["IsAdmin"];
            SetRoleForUser = new AsyncCommand(SetRoleForUserAction);
            DeactivateCommand = new Command(DeactivateAction);
        }

        private async Task SetRoleForUserAction()
        {
            // Opens the role-update popup for the same user object this page shows.
            await (new UpdateUserRolePopup(InfoUser)).PushOneRgPopup();
        }

        private void DeactivateAction()
        {
            // Only shows the confirmation popup; the lambda passed to it starts DeactiveAccount
            // without awaiting it.
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                                App.translateMarkup.GetTranslate("WantToDeleteMessage"),
                                App.translateMarkup.GetTranslate("NoButton"),
                                App.translateMarkup.GetTranslate("ConfirmButton"),
                                async () =>
                                {
                                    DeactiveAccount();
                                }
                                , null);
        }

        /// <summary>
        /// This method is async void, so the confirmation callback cannot await it or observe its
        /// completion.
        /// </summary>
        private async void DeactiveAccount()
        {
            BusyPopupPage popup = new BusyPopupPage();
            await popup.PushOneRgPopup();

            // The request runs on a thread-pool thread, so every popup change below is sent back
            // through BeginInvokeOnMainThread.
            await Task.Run(() =>
            {
                // When request is null, nothing is sent; the busy popup is simply removed and no
                // message appears.
                if (request != null)
                {
                    MLowLevelUserDeletion_RS returnWhat = new MLowLevelUserDeletion_RS();
                    // Success needs both the call returning true and isSuccess on the response;
                    // otherwise the else branch shows the server's message.
                    if (request.Requests<MLowLevelUserDeletion_RS, MLowLevelUserDeletion_RQ>
                        (ref returnWhat, "/api/User/DeleteUserThuCap", new MLowLevelUserDeletion_RQ()
                        {
                            GuidNhaUngDung = Application.Current.Properties["Id"]?.ToString(),
                            GuidUserThuCap=InfoUser.Id,
                        }) && returnWhat.isSuccess)
                    {
                        Device.BeginInvokeOnMainThread(async () => 
                        {
                            await popup.RemoveRgPopup();
                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification")
                                , App.translateMarkup.GetTranslate("SaveSuccessMessage")
                                , App.translateMarkup.GetTranslate("CloseButton")
                                , async () => 
                                {
                                    // Takes the page one below the top of the stack; with a stack
                                    // of [Home, LLUserManagerPage, this page], Count is 3, so
                                    // index 1 is used.
                                    var pageParent = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2] as LLUserManagerPage;
                                    // The list is reloaded before popping, so the deleted user is
                                    // already gone when that page appears again.
                                    pageParent.listUserManager.requestListUserForManager();
                                    await Application.Current.MainPage.Navigation.PopAsync(); 
                                });
                        });
                        
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () => 
                        {
                            await popup.RemoveRgPopup();
                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification")
                               , returnWhat.message
                               , App.translateMarkup.GetTranslate("CloseButton")
                               , null);
                        });
                        
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () => { await popup.RemoveRgPopup(); });
                    
                }
            });

        }
    }
}
