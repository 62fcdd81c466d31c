/*
 * Loads the signed-in user's sub-accounts once, at construction, keeps the full reply in seveList
 * and shows a filtered copy in InfoUsers. Changing TextKey refilters locally without another
 * request, and tapping an item opens its detail page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalteVio.Views.PopupView;
using GalteVio.Common.Utils;
using GalteVio.Models.Demo;
using GalteVio.ViewModels.BindingContextExtend;
using Xamarin.CommunityToolkit.ObjectModel;
using System.Windows.Input;
using GalteVio.Views.Account;

namespace GalteVio.ViewModels.Account
{
    public class VMLLUserManager : BindingExtent
    {
        /// <summary>
        /// SearchKey always filters from this full list, never from InfoUsers, so a search can
        /// widen again; it stays null until a load succeeds.
        /// </summary>
        private List<InfoUser> seveList;

        #region property
        private ObservableCollection<InfoUser> _infoUsers;

        private string _textKey;
        #endregion

        #region constructor
        public VMLLUserManager()
        {
            InfoUsers = new ObservableCollection<InfoUser>();
            ClickItem = new AsyncCommand<InfoUser>(ClickItemAction);
            // Not awaited, so the constructor returns at once and InfoUsers fills in later on the
            // main thread.
            requestListUserForManager();
        }
        #endregion

        #region public property

        public ObservableCollection<InfoUser> InfoUsers
        {
            get => _infoUsers;
            set
            {
                SetProperty(ref _infoUsers, value);
            }
        }

        public string TextKey
        {
            get => _textKey;
            set
            {
                SetProperty(ref _textKey, value);
                SearchKey(value);
            }
        }
        public ICommand ClickItem { get; set; }

        #endregion

        #region function
        private string ApiListLowLevelUser = "/api/User/GetListUserManager";
        /// <summary>
        /// navigate to user detail page
        /// </summary>
        /// <returns></returns>
        private async Task ClickItemAction(InfoUser infoUser)
        {
            try
            {
                // A null selection does nothing, and the empty catch swallows any navigation
                // error.
                if (infoUser != null)
                {
                    var detailnew = new DetailInforUserPage(infoUser);
                    await Application.Current.MainPage.Navigation.PushAsync(detailnew);
                }
            }
            catch { }

        }

        public async void requestListUserForManager()
        {
            BusyPopupPage busyPopup = new BusyPopupPage();
            await busyPopup.PushOneRgPopup(true);
            try
            {
            await Task.Run(async () => {
                var list = new InfoUser_QP();
                // The list is replaced only when the call returns true and isSuccess is set;
                // otherwise it stays empty.
                if (request.Requests<InfoUser_QP, InfoUser_RQRl>(ref list, ApiListLowLevelUser, new InfoUser_RQRl { GuidUser = Application.Current.Properties["Id"]?.ToString() })
                    && list.isSuccess)
                {
                    seveList = list.data;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A text already typed in TextKey is not reapplied to this new list.
                        InfoUsers = new ObservableCollection<InfoUser>();
                        foreach (var item in seveList)
                        {
                            InfoUsers.Add(item);
                        }
                    });
                }
            });
            }
            catch { }
            finally
            {
                // In finally, so the popup is removed even when the request throws.
                await busyPopup.RemoveRgPopup(true);
            }
        }

        public void SearchKey(string key)
        {
            InfoUsers.Clear();
            if (seveList == null)
            {
                return;
            }
            bool check;
            int number;
            // A key that parses as an int also matches by phone substring using the original text,
            // so "0901" keeps its leading zero; items not matched by phone still get the
            // case-insensitive name test.
            check = int.TryParse(key, out number);
            foreach (var item in seveList)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if (check && item.SoDienThoai.Contains(key))
                    {
                        InfoUsers.Add(item);
                    }
                    else
                    if (item.FullName.ToLower().Contains(key.ToLower()))
                    {
                        InfoUsers.Add(item);
                    }
                }
                else
                {
                    // An empty or null key restores every loaded item.
                    InfoUsers.Add(item);
                }
            }
        }
        #endregion
    }
}
