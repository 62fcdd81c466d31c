/*
 * Binds one scanned NFC tag to a collaborator chosen from a server list. Init subscribes
 * RequestRFIDTag to the CollaboratorTruePointSetting message key, where tag bytes arrive, and
 * starts NFC listening; each new tag replaces the previous one in List. SuperUserSelectedCommand
 * loads the collaborator list on first use and opens a picker that records the chosen Id and name.
 * ConfirmCommand posts the tag and collaborator Id on a worker thread and, on success, leaves the
 * page and unsubscribes; ClosePageCommand unsubscribes too, so tag messages stop after either
 * exit.
 */
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.Collaborator;
using GalteVio.Models.SuperUser;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;
using Plugin.NFC;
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
    public class VMCollaboratorTruePointSetting : BindingExtent
    {
        #region Parameter
        public string RootIDProduct = string.Empty; // lưu ID Sản phẩm khi Tích điểm

        /// <summary>
        /// Id of the collaborator picked in the popup; null until a pick, copied into the tag entry
        /// and sent as GuidCongTacVien.
        /// </summary>
        string IDCollaborator;

        //WebServices
        private string ApiTruePointSetting = "/api/TrueData/UpdateTruePointTheoCongTacVien";
        private string ApiGetCollaboratorList = "/api/TrueData/GetDanhSachCongTacVien";

        /// <summary>
        /// Picker popup title, translated once when the view model is built.
        /// </summary>
        private string NamePopupSelect = App.translateMarkup.GetTranslate("CollaboratorsListTitle");
        #endregion

        #region Properties
        /// <summary>
        /// Button text that starts as a translated prompt and is replaced by the chosen
        /// collaborator's name.
        /// </summary>
        string _nameItemSelect = App.translateMarkup.GetTranslate("SelectApplicatorTitle");
        bool _showScanStage;
        /// <summary>
        /// True while the scan prompt should show; reset to the opposite of ShowListID after each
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
        /// Collaborator cache; Init sets it empty, and LoadCollaboratorList replaces it only when
        /// the server reports success with at least one item.
        /// </summary>
        List<MInfoDanhMuc> _listCollaborator;

        bool _showListID;
        public bool ShowListID
        {
            get => _showListID;
            set => SetProperty(ref _showListID, value);
        }
        /// <summary>
        /// Holds at most one tag, because RequestRFIDTag clears it before adding.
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
        public VMCollaboratorTruePointSetting()
        {
            Init();
        }

        #endregion
        #region Functions
        /// <summary>
        /// async void because it is bound through a Command; the empty catch swallows any failure,
        /// so a failed load or popup ends silently.
        /// </summary>
        async void SuperUserSelectedAction()
        {
            try
            {
                // Fetches only while the cache is empty, so an empty result is retried on the next
                // tap; if the list stays empty, no picker opens.
                if (_listCollaborator == null || _listCollaborator.Count <= 0)
                {
                    await LoadCollaboratorList();
                }

                if (_listCollaborator.Count > 0)
                {
                    SimpleComboboxPopupPage popupProduct = new SimpleComboboxPopupPage(_listCollaborator, NamePopupSelect);
                    PopupNavigation.Instance.PushAsync(popupProduct);
                    // The handler is attached after the push. A collaborator whose IsCapTruePoint
                    // is true is refused with an alert whose callback pushes the same popup again,
                    // so the user can choose another without the Id or name changing.
                    popupProduct.ItemSelect += (object sender, MInfoDanhMuc e) =>
                    {
                        if (e.IsCapTruePoint != null && e.IsCapTruePoint == true)
                        {
                            Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("CollaboratorTitle") + " '" + e.Ten + "' " + App.translateMarkup.GetTranslate("AlreadyGrantedTruePointMessage") + "!", App.translateMarkup.GetTranslate("CloseButton"), () =>
                            {
                                PopupNavigation.Instance.PushAsync(popupProduct);
                            });
                            return;
                        }
                        IDCollaborator = e.Id;
                        NameItemSelect = e.Ten;
                    };
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Clears any open popups first so none stay over the previous page, then leaves and stops
        /// receiving tag messages for this key.
        /// </summary>
        void ClosePageAction()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync();

            Current.MainPage.Navigation.PopAsync();

            MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.CollaboratorTruePointSetting.GetDescription());
        }
        /// <summary>
        /// Only data.FirstOrDefault() is sent as RFID: null when nothing was scanned, otherwise the
        /// single tag RequestRFIDTag kept.
        /// </summary>
        async void ConfirmAction()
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
                bool rs = request.RequestHanhTrinh(ref Model, ApiTruePointSetting, new MUpdateTruePointForCollaborator_RQ()
                {
                    RFID = data.FirstOrDefault(),
                    GuidUser = Current.Properties["Id"]?.ToString(),
                    GuidCongTacVien = IDCollaborator
                });


                // Back on the main thread the busy popup is removed before the alert, and the page
                // is left only when both rs and Model.isSuccess hold.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    //xóa popup loading
                    await PopupNavigation.Instance.RemovePageAsync(popupBusy);

                    await Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message, "Đóng");
                    if (rs && Model.isSuccess)
                    {
                        await Current.MainPage.Navigation.PopAsync();
                        MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.CollaboratorTruePointSetting.GetDescription());
                    }
                });
            });
        }

        /// <summary>
        /// Subscribes first so tags sent under this key reach RequestRFIDTag, then sets up empty
        /// collections, the three commands and NFC listening, and shows the scan prompt.
        /// </summary>
        void Init()
        {
            MessagingCenter.Instance.Subscribe<byte[]>(this, KeyValue.CollaboratorTruePointSetting.GetDescription(), RequestRFIDTag);
            _list = new ObservableCollection<TagTrueData>();
            _listCollaborator = new List<MInfoDanhMuc>();
            SuperUserSelectedCommand = new Command(SuperUserSelectedAction);
            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            CrossNFC.Current.StartListening();
            ShowScanStage = true;
        }
        /// <summary>
        /// Wraps a blocking server call on a worker thread in a busy popup; on failure or empty
        /// data _listCollaborator keeps its previous value.
        /// </summary>
        async Task LoadCollaboratorList()
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            await popupBusy.PushOneRgPopup();
            await Task.Run(() =>
            {
                //Load Công tác viên
                var Model = new MInfoDanhMuc_RS();
                if (request.RequestHanhTrinh(ref Model, ApiGetCollaboratorList, string.Empty)
                    && Model.isSuccess)
                {
                    if (Model.data?.Count > 0)
                    {
                        _listCollaborator = Model.data;
                    }
                }
            });

            await popupBusy.RemoveRgPopup();

            // Before any scan ShowListID is false, so this leaves the scan prompt visible.
            ShowScanStage = !ShowListID;
        }
        /// <summary>
        /// Converts the raw bytes with CommonMethods.ByteArrayToHexString and makes that the only
        /// entry, stamped with the current collaborator Id, which is null if none was picked yet.
        /// </summary>
        async void RequestRFIDTag(byte[] stickID)
        {
            var _StickID = CommonMethods.ByteArrayToHexString(stickID);

            List.Clear();
            List.Add(new TagTrueData()
            {
                ProductID = IDCollaborator,
                StickID = _StickID,
            });

            // With the one entry present this sets ShowListID true and hides the scan prompt.
            ShowListID = List != null && List.Count > 0;
            ShowScanStage = !ShowListID;
        }

        #endregion
    }
}
