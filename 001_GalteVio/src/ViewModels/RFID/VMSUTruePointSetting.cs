/*
 * Collects several NFC tags and assigns them all to one solution provider chosen from a server
 * list. Init subscribes RequestRFIDTag to the SuperUserTruePointSetting message key and starts NFC
 * listening; each distinct tag hex ID is appended to List, and a repeated one only shows a toast.
 * SuperUserSelectedCommand fills the provider list on first use and records the pick.
 * ConfirmCommand sends every collected tag ID with the provider Id in one request, and both its
 * success path and ClosePageCommand unsubscribe from the message key.
 */
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.SuperUser;
using GalteVio.Service.Interface;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;
using Plugin.NFC;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using static GalteVio.Enums.EnumList;
using static Xamarin.Forms.Application;

namespace GalteVio.ViewModels.RFID
{
    public class VMSUTruePointSetting : BindingExtent
    {
        #region Parameter
        public string RootIDProduct = string.Empty; // lưu ID Sản phẩm khi Tích điểm

        /// <summary>
        /// Id of the chosen provider; stamped onto each tag added afterwards and sent as
        /// GuidNhaUngDung, so tags scanned before a pick carry a null ProductID.
        /// </summary>
        string IDSuperUser;

        //WebServices
        private string ApiTruePointSetting = "/api/TrueData/UpdateTruePointTheoNhaUngDung";
        private string ApiGetSuperUserList = "/api/TrueData/GetDanhSachNhaUngDungGiaiPhap";

        /// <summary>
        /// Picker popup title, translated once at construction.
        /// </summary>
        private string NamePopupSelect = App.translateMarkup.GetTranslate("ApplicatorListTitle");

        IDeviceLocation ckeckLocation;
        MCustomer customer;
        #endregion

        #region Properties
        /// <summary>
        /// Button text that starts as a translated prompt and becomes the chosen provider's name.
        /// </summary>
        string _nameItemSelect = App.translateMarkup.GetTranslate("SelectApplicatorTitle");
        bool _showScanStage;
        /// <summary>
        /// True while the scan prompt should show; set to the opposite of ShowListID after each
        /// scan and after the list load.
        /// </summary>
        public bool ShowScanStage
        {
            get => _showScanStage;
            set => SetProperty(ref _showScanStage, value);
        }
        double Lat = 0;
        double Lng = 0;

        /// <summary>
        /// Provider cache; replaced only when the server reports success with at least one item.
        /// </summary>
        List<MInfoDanhMuc> _listSuperUser;
        private List<MInfoDanhMuc> _khoHeThong;

        bool _showListID;
        public bool ShowListID
        {
            get => _showListID;
            set => SetProperty(ref _showListID, value);
        }
        /// <summary>
        /// Scanned tags in scan order, holding no two entries with the same StickID.
        /// </summary>
        ObservableCollection<TagTrueData> _list;
        public ObservableCollection<TagTrueData> List
        {
            get => _list;
            set => SetProperty(ref _list, value);
        }
        public string NameItemSelect
        {
            get => _nameItemSelect;
            set => SetProperty(ref _nameItemSelect, value);
        }
        #endregion

        #region Command
        public ICommand SuperUserSelectedCommand
        {
            get => _superUserSelectedCommand;
            set => SetProperty(ref _superUserSelectedCommand, value);
        }
        public ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set => SetProperty(ref _confirmCommand, value);
        }
        public ICommand ClosePageCommand
        {
            get => _closePageCommand;
            set => SetProperty(ref _closePageCommand, value);
        }

        ICommand _superUserSelectedCommand;
        ICommand _confirmCommand;
        ICommand _closePageCommand;
        #endregion

        #region Constructor
        public VMSUTruePointSetting()
        {
            Init();
        }

        #endregion
        #region Functions
        /// <summary>
        /// async void because a Command invokes it; the empty catch hides any load or popup
        /// failure.
        /// </summary>
        async void SuperUserSelectedAction()
        {

            try
            {
                // Loads only while the cache is empty, so an empty result is fetched again on the
                // next tap and no picker opens meanwhile.
                if (_listSuperUser == null || _listSuperUser.Count <= 0)
                {
                    await LoadSuperUserList();
                }

                if (_listSuperUser.Count > 0)
                {
                    SimpleComboboxPopupPage popupProduct = new SimpleComboboxPopupPage(_listSuperUser, NamePopupSelect);
                    PopupNavigation.Instance.PushAsync(popupProduct);
                    // Each tap builds a new popup and handler; a selection records the Id and
                    // display name with no further check.
                    popupProduct.ItemSelect += (object sender, MInfoDanhMuc e) =>
                    {
                        IDSuperUser = e.Id;
                        NameItemSelect = e.Ten;
                    };
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Clears open popups, leaves the page, then stops tag messages so this instance no longer
        /// adds to List.
        /// </summary>
        void ClosePageAction()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync();

            Current.MainPage.Navigation.PopAsync();

            MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.SuperUserTruePointSetting.GetDescription());
        }

        /// <summary>
        /// Subscribes before anything else so scans sent under this key reach RequestRFIDTag, then
        /// builds collections, commands and NFC listening.
        /// </summary>
        void Init()
        {
            MessagingCenter.Instance.Subscribe<byte[]>(this, KeyValue.SuperUserTruePointSetting.GetDescription(), RequestRFIDTag);
            _list = new ObservableCollection<TagTrueData>();
            _listSuperUser = new List<MInfoDanhMuc>();
            SuperUserSelectedCommand = new Command(SuperUserSelectedAction);
            ConfirmCommand = new Command(UpdateRFIDTrueDataChoNhaUngDung);
            ClosePageCommand = new Command(ClosePageAction);
            ckeckLocation = DependencyService.Get<IDeviceLocation>();
            CrossNFC.Current.StartListening();
            ShowScanStage = true;
        }
        /// <summary>
        /// Runs the blocking fetch on a worker thread behind a busy popup, then refreshes
        /// ShowScanStage from ShowListID.
        /// </summary>
        async Task LoadSuperUserList()
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            await popupBusy.PushOneRgPopup();
            await Task.Run(() =>
            {
                //Load nhà ứng dụng giải pháp
                var Model = new MInfoDanhMuc_RS();
                if (request.RequestHanhTrinh(ref Model, ApiGetSuperUserList, string.Empty)
                    && Model.isSuccess)
                {
                    if (Model.data?.Count > 0)
                    {
                        _listSuperUser = Model.data;
                    }
                }
            });

            await popupBusy.RemoveRgPopup();

            ShowScanStage = !ShowListID;
        }

        /// <summary>
        /// Request RFID từ màn hình quét
        /// </summary>
        /// <param name="stickID"></param>
        async void RequestRFIDTag(byte[] stickID)
        {
            // Duplicates are found by comparing these hex strings: scanning tags A, B, then A
            // again leaves two entries, and the third scan only shows the toast.
            var _StickID = CommonMethods.ByteArrayToHexString(stickID);

            var _tagItem = List.Where(x => x.StickID == _StickID).FirstOrDefault();

            if (_tagItem == null)
            {
                // add tag
                List.Add(new TagTrueData()
                {
                    ProductID = IDSuperUser,
                    StickID = _StickID,
                });
            }

            else
                await Xamarin.Forms.Application.Current.MainPage.DisplayToastAsync(App.translateMarkup.GetTranslate("TruePointExistedMessage1") + _StickID + App.translateMarkup.GetTranslate("TagExistedMessage2"), 2000);

            // Any entry present switches the view from the scan prompt to the tag list.
            ShowListID = List != null && List.Count > 0;
            ShowScanStage = !ShowListID;

        }

        /// <summary>
        /// Builds data from every StickID in List on the worker thread and sends it as RfiDs, so
        /// with no scans an empty list is sent.
        /// </summary>
        async void UpdateRFIDTrueDataChoNhaUngDung()
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            await PopupNavigation.Instance.PushAsync(popupBusy);
            await Task.Run(() =>
            {
                var data = new List<string>();
                foreach (var item in List)
                {
                    data.Add(item.StickID);
                }
                var Model = new MInfoDanhMuc_RS();
                bool rs = request.RequestHanhTrinh(ref Model, ApiTruePointSetting, new MUpdateTruePointForSuperUser_RQ()
                {
                    RfiDs = data,
                    GuidUser = Current.Properties["Id"]?.ToString(),
                    GuidNhaUngDung = IDSuperUser
                });


                // UI updates return to the main thread; the page is left and the subscription
                // dropped only when both rs and Model.isSuccess are true.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    //xóa popup loading
                    await PopupNavigation.Instance.RemovePageAsync(popupBusy);

                    await Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                    if (rs && Model.isSuccess)
                    {
                        await Current.MainPage.Navigation.PopAsync();
                        MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.SuperUserTruePointSetting.GetDescription());
                    }
                });
            });

        }

        #endregion
    }
}
