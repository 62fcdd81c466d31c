/*
 * A popup view model that lets the current user choose which of eight confirmation roles another
 * user holds. The constructor builds the fixed role list with translated names, then LoadUserRole
 * fetches the user's current role ids and marks the matching entries. SelectItemCommand toggles
 * one entry, and ConfirmCommand sends every selected id to the server. Both requests run on a
 * background task behind a busy popup, then return to the main thread before touching the list or
 * showing an alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Models.Account;
using GalteVio.Models.Demo;
using GalteVio.ViewModels.BindingContextExtend;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    public class VMUpdateUserRole : BindingExtent
    {
        /// <summary>
        /// The user whose roles are edited: its Id goes into both requests, and its ForGroup goes
        /// into the role lookup.
        /// </summary>
        private InfoUser InfoUse;
        private ObservableCollection<MRole> _list;

        public VMUpdateUserRole(InfoUser info)
        {
            InfoUse = info;
            _list = new ObservableCollection<MRole>();
            SelectItemCommand = new Command<MRole>(SelectItemAction);
            ConfirmCommand = new AsyncCommand(ConfirmAction);

            // Entries appear in this order, not sorted by Id. The Ids must equal the role ids the
            // server returns, because LoadUserRole matches on them.
            List.Add(new MRole() { Id = 24, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.XuatKho.GetDescription()) });
            List.Add(new MRole() { Id = 27, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.GhiDuLieuBanDau.GetDescription()) });
            List.Add(new MRole() { Id = 28, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.NhapKhoCheBien.GetDescription()) });
            List.Add(new MRole() { Id = 25, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.DongGoi.GetDescription()) });
            List.Add(new MRole() { Id = 29, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.XacNhanHoanThanhDongGoi.GetDescription()) });
            List.Add(new MRole() { Id = 26, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.KichHoatBaoHiem.GetDescription()) });
            List.Add(new MRole() { Id = 23, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.NhapKho.GetDescription()) });
            List.Add(new MRole() { Id = 33, Ten = App.translateMarkup.GetTranslate(Enums.EnumList.ChucNangXacNhanEnums.XemThongTinKho.GetDescription()) });

            // LoadUserRole is async void, so the constructor returns before the roles arrive. This
            // works because the list already holds every entry that may be marked.
            LoadUserRole();
        }

        public ObservableCollection<MRole> List
        {
            get { return _list; }
            set { SetProperty(ref _list, value); }
        }
        public ICommand SelectItemCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }

        private void SelectItemAction(MRole product)
        {
            if (product != null)
            {
                // The match is by Id rather than by reference, so an instance with the same Id
                // toggles the list's own entry. A null argument or an unknown Id does nothing.
                var item = List.FirstOrDefault(x => x.Id == product.Id);
                if (item != null) item.IsSelect = !item.IsSelect;
            }
        }
        private async Task ConfirmAction()
        {
            // Ids are collected in list order; for example, selecting the entries for 27 and 33
            // gives [27, 33].
            var rs = new List<int>();
            foreach (var item in List)
            {
                if (item.IsSelect)
                    rs.Add(item.Id);
            }

            // With nothing selected, no request is sent and the user is asked to pick a role.
            if (rs.Count > 0)
            {
                var busyPopup = new BusyPopupPage();
                await PopupNavigation.Instance.PushAsync(busyPopup);

                await Task.Run(() =>
                {
                    MBase Model = new MBase();
                    // Requests fills Model by ref and its return value is ignored here, so only
                    // Model.isSuccess picks between the success text and the server's message. The
                    // acting user's id comes from the "Id" application property.
                    request.Requests<MBase, MUpdateRole_RQ>(ref Model, "/api/User/UpdatePhanQuyen",
                        new MUpdateRole_RQ()
                        {
                            GuidUserPhanQuyen = Application.Current.Properties["Id"]?.ToString(),
                            guidUserThuCap = InfoUse.Id,
                            Roles = rs
                        });

                    // The alert is queued and not awaited, so the background task ends right away
                    // and the busy popup may close before the alert appears.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.isSuccess ? App.translateMarkup.GetTranslate("UpdateRoleSuccessMessage") : Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                    });
                });

                await PopupNavigation.Instance.RemovePageAsync(busyPopup);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("PleaseSelectRoleMessage"), App.translateMarkup.GetTranslate("CloseButton"));
            }
        }

        private async void LoadUserRole()
        {
            var busyPopup = new BusyPopupPage();
            await PopupNavigation.Instance.PushAsync(busyPopup);

            await Task.Run(() =>
            {
                MRole_RS Model = new MRole_RS();
                var rs_api = request.Requests<MRole_RS, MGetRole_RQ>(ref Model, "/api/User/GetRoleUser",
                    new MGetRole_RQ() { GroupUser = InfoUse.ForGroup, GuidUser = InfoUse.Id });

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Roles are marked only when the call returned true and the response succeeded
                    // with data. Ids not in the list are ignored, and no entry is ever unmarked.
                    if (rs_api && Model.isSuccess && Model.Data.Count > 0)
                    {
                        foreach (var item in Model.Data)
                        {
                            var role = List.FirstOrDefault(x => x.Id == item);
                            if (role != null) role.IsSelect = true;
                        }
                    }
                });
            });

            await PopupNavigation.Instance.RemovePageAsync(busyPopup);
        }
    }
}
