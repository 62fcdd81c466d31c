/*
 * Drives a packing screen that collects RFID or QR tag IDs and posts them to the server in one of
 * three modes fixed by PackingType at construction. In unit packing the user first picks a product
 * or material; in box or carton packing a parent tag is scanned in a modal page before the child
 * tags. Init subscribes to NFC reads that arrive through MessagingCenter as byte arrays, while
 * camera reads arrive through the public RequestQRCodeTag; both add unique IDs to ListTag and
 * update the visibility flags. ConfirmAction gets the device position, then calls
 * Request_UnitPacking or Request_OtherPacking, which run the HTTP call on a background task and
 * return to the main thread to report the result and either clear the list or mark failed tags.
 * The command actions share one busy flag from CheckBusy, and the NFC subscription is removed only
 * when ClosePageAction pops the page itself.
 */
using Newtonsoft.Json;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using static GalteVio.Enums.EnumList;
using GalteVio.Models;
using GalteVio.Models.ProductDataTracking;
using GalteVio.Models.ProductMaterial;
using GalteVio.Service;
using GalteVio.Service.Interface;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using GalteVio.Views.PopupView;
using GalteVio.Views.RFIDResult;
using Plugin.NFC;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using static GalteVio.Common.Utils.ExtensionMethods;

namespace GalteVio.ViewModels.ProductDataTracking
{
    public class VMProductPacking : BindingExtent
    {
        /// <summary>
        /// Relative endpoint paths passed to request.RequestHanhTrinh together with a request model
        /// of the matching type.
        /// </summary>
        private string ApiConfirm = "/api/TrueData/GhiDuLieuBanDau";
        private string ApiGetProductList = "/api/TrueData/GetDanhSachSanPham";
        private string ApiGetMaterialList = "/api/TrueData/GetDanhSachNguyenLieu";
        private string ApiGetAdditionalList = "/api/TrueData/GetDanhMucThongTinBoSung";

        /// <summary>
        /// Unit packing posts to the first path below, box and carton packing to the second.
        /// </summary>
        private string ApiUnitPacking = "/api/TrueData/NhapKho";
        private string ApiOtherPacking = "/api/TrueData/DongGoi";

        private string NamePopupSelect = App.translateMarkup.GetTranslate("ProductNameListTitle");
        /// <summary>
        /// Copied into the ProductID of every new tag entry; nothing in this class assigns it.
        /// </summary>
        private string IDProduct;
        private IDeviceLocation ckeckLocation;
        /// <summary>
        /// Parent tag ID read from the modal scan page, sent as RfiD_CapDo in box and carton
        /// packing and cleared after a successful save.
        /// </summary>
        private string _rootTagID = "";
        /// <summary>
        /// Debounce flag owned by CheckBusy; it is not tied to any action finishing.
        /// </summary>
        private bool IsBusy = false;
        /// <summary>
        /// Fixed for the life of the view model; it selects titles, visibility, the confirm path
        /// and the request payload.
        /// </summary>
        private ChucNangXacNhanEnums PackingType;
        /// <summary>
        /// Filled by ConfirmAction from CommonMethods.GetPosition just before a request; only the
        /// unit packing payload carries them.
        /// </summary>
        private double Lat = 0.0;
        private double Lng = 0.0;

        #region Properties

        /// <summary>
        /// PackingType must be stored before Init runs, because Init reads it to choose titles and
        /// whether to open the parent tag scan at once.
        /// </summary>
        public VMProductPacking(ChucNangXacNhanEnums PackingType)
        {
            this.PackingType = PackingType;
            Init();
        }

        #region Models
        /// <summary>
        /// Lists start empty in Init and are replaced by Request_ProductsAndMaterials_Data only
        /// when a response has items; the selection is set by the picker popup and is required for
        /// unit packing.
        /// </summary>
        List<MInfoDanhMuc> _listProducts = null;
        List<MInfoDanhMuc> _listMaterial = null;
        List<MProductAdditional> _listAdditional = null;
        MProductMaterialValue _productMaterialSelected = null;

        #endregion

        #region ShowStage
        /// <summary>
        /// Shows the scanning prompt; after each tag change it is kept as the inverse of
        /// ShowListID.
        /// </summary>
        bool _showScanStage;
        public bool ShowScanStage { 
            get 
            {
                return _showScanStage;
            }
            set
            {
                SetProperty(ref _showScanStage, value);
            }
        }

        /// <summary>
        /// Placeholder text until an item is picked, then the item's name, which is also quoted in
        /// the unit packing confirmation prompt.
        /// </summary>
        private string _nameItemSelect = App.translateMarkup.GetTranslate("SelectProductNameTitle");
        public string NameItemSelect
        {
            get
            {
                return _nameItemSelect;
            }
            set
            {
                SetProperty(ref _nameItemSelect, value);
            }
        }

        public string RootTagID 
        {
            get 
            {
                return _rootTagID;
            }
            set
            {
                SetProperty(ref _rootTagID, value);
            }
        }

        /// <summary>
        /// True while at least one tag is listed.
        /// </summary>
        bool _showListID;
        public bool ShowListID
        {
            get
            {
                return _showListID;
            }
            set
            {
                SetProperty(ref _showListID, value);
            }
        }

        /// <summary>
        /// Only ever set true on iOS; it is hidden after each NFC read and while the camera is
        /// shown.
        /// </summary>
        bool _showScanTagButton;
        public bool ShowScanTagButton
        {
            get 
            {
                return _showScanTagButton;
            }
            set
            {
                SetProperty(ref _showScanTagButton, value);
            }
        }

        bool _showCamera;
        public bool ShowCamera
        {
            get
            {
                return _showCamera;
            }
            set
            {
                SetProperty(ref _showCamera, value);
            }
        }
        #endregion

        #region List Information
        /// <summary>
        /// Holds scanned tags newest first; items gain status icons and colours after a failed
        /// save.
        /// </summary>
        ObservableCollection<TagTrueData> _listTag;

        public ObservableCollection<TagTrueData> ListTag
        {
            get
            {
                return _listTag;
            }
            set
            {
                SetProperty(ref _listTag, value);
            }
        }
        #endregion

        #region Visible
        /// <summary>
        /// The product picker shows only in unit packing, and the parent tag field shows only in
        /// the other modes.
        /// </summary>
        bool _isComboboxProductVisible;
        public bool IsComboboxProductVisible
        {
            get
            {
                return _isComboboxProductVisible;
            }
            set
            {
                SetProperty(ref _isComboboxProductVisible, value);
            }
        }

        bool _isParentTagIdVisible;
        public bool IsParentTagIdVisible
        {
            get
            {
                return _isParentTagIdVisible;
            }
            set
            {
                SetProperty(ref _isParentTagIdVisible, value);
            }
        }
        #endregion

        #region Title
        string _pageTitle = "";
        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                SetProperty(ref _pageTitle, value);
            }
        }

        string _parentTagTitle = "";
        public string ParentTagTitle
        {
            get 
            {
                return _parentTagTitle;
            }
            set
            {
                SetProperty(ref _parentTagTitle, value);
            }
        }
        #endregion
        #endregion

        #region Commands
        /// <summary>
        /// All five commands are created once in Init and bound to the action methods below.
        /// </summary>
        ICommand _loadListOfProductsCommand;
        public ICommand LoadListOfProductsCommand
        {
            get
            {
                return _loadListOfProductsCommand;
            }
            set
            {
                SetProperty(ref _loadListOfProductsCommand, value);
            }
        }

        ICommand _confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                return _confirmCommand;
            }
            set
            {
                SetProperty(ref _confirmCommand, value);
            }
        }

        ICommand _closePageCommand;
        public ICommand ClosePageCommand
        {
            get
            {
                return _closePageCommand;
            }
            set
            {
                SetProperty(ref _closePageCommand, value);
            }
        }

        ICommand _showScanTagCommand;
        public ICommand ShowScanTagCommand
        {
            get
            {
                return _showScanTagCommand;
            }
            set
            {
                SetProperty(ref _showScanTagCommand, value);
            }
        }

        ICommand _switchCameraCommand;
        public ICommand SwitchCameraCommand
        {
            get
            {
                return _switchCameraCommand;
            }
            set
            {
                SetProperty(ref _switchCameraCommand, value);
            }
        }
        #endregion

        #region Action
        /// <summary>
        /// Load danh sách sản phẩm,thông tin bổ sung, nguyên liệu để chọn
        /// </summary>
        async void LoadProductsAndMaterialAction()
        {
            try
            {
                // A repeat tap within one second is dropped; the flag is shared with the close and
                // confirm commands, so tapping either of them in that second is dropped too.
                if (CheckBusy()) return;

                // Data is fetched only when both the product and material lists are empty; once
                // either has items, later taps reuse the cached lists, including the additional
                // information list.
                if (_listProducts is null || _listProducts.Count <= 0)
                {
                    if (_listMaterial is null || _listMaterial.Count <= 0)
                    {
                        await Request_ProductsAndMaterials_Data();
                    }
                }

                // The lists are not null here because Init creates them and the fetch replaces
                // them only with non-empty data; if both stay empty, no popup opens.
                if(_listProducts.Count > 0 || _listMaterial.Count > 0)
                {
                    SelectProductMaterialPopup popupProduct = new SelectProductMaterialPopup(_listProducts, _listMaterial, _listAdditional, _productMaterialSelected);
                    await ExtensionMethods.PushOneRgPopup(popupProduct, true);
                    // The handler keeps the chosen item for ConfirmAction and shows its name; the
                    // previous selection is also passed to the popup constructor.
                    popupProduct.ConfirmEvent += (sender, e) => 
                    {
                        _productMaterialSelected = e;
                        NameItemSelect = (e.Item.Ten);
                    };
                }
            }
            catch { }
        }

        /// <summary>
        /// Đóng trang
        /// </summary>
        void ClosePageAction()
        {
            // With tags listed the user must confirm leaving; with none the same close steps run
            // at once.
            if (CheckBusy()) return;

            if(ListTag != null && ListTag.Count > 0)
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification")
                                , App.translateMarkup.GetTranslate("WantToExitMessage")
                                , App.translateMarkup.GetTranslate("NoButton")
                                , App.translateMarkup.GetTranslate("YesButton"), async () =>
                                {
                                    // An open popup is closed first and the page stays; a
                                    // SelectProductMaterialPopup is closed through its own view
                                    // model's close command rather than popped directly.
                                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                                    {
                                        if (PopupNavigation.Instance.PopupStack.LastOrDefault().GetType() == typeof(SelectProductMaterialPopup))
                                        {
                                            ((PopupNavigation.Instance.PopupStack.LastOrDefault()) as SelectProductMaterialPopup).PageViewModel.ClosePageCommand?.Execute(null);
                                        }
                                        else
                                        {
                                            await PopupNavigation.Instance.PopAsync(animate: true);
                                        }
                                    }
                                    else
                                    {
                                        // The page is popped only when no popup is open, and the
                                        // subscription made in Init is removed so this view model
                                        // stops receiving NFC reads.
                                        await App.Current.MainPage.Navigation.PopAsync();
                                        MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.PackingProduct.GetDescription());
                                    }
                                });
            }
            else
            {
                // Same close order as above, without the confirmation.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    if (PopupNavigation.Instance.PopupStack.LastOrDefault().GetType() == typeof(SelectProductMaterialPopup))
                    {
                        ((PopupNavigation.Instance.PopupStack.LastOrDefault()) as SelectProductMaterialPopup).PageViewModel.ClosePageCommand?.Execute(null);
                    }
                    else
                    {
                        PopupNavigation.Instance.PopAsync(animate: true);
                    }
                }
                else
                {
                    App.Current.MainPage.Navigation.PopAsync();
                    MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.PackingProduct.GetDescription());
                }
            }
        }

        /// <summary>
        /// Cho phép quét nhãn cảm ứng NFC
        /// </summary>
        void ShowScanTagAction()
        {
            try
            {
                // Listening is stopped and started again to restart the NFC session; on iOS the
                // scan button is shown again as well.
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        ShowScanTagButton = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Bật/tắt hiển thị camera
        /// </summary>
        void SwitchCameraAction()
        {
            // On iOS the scan button and the camera are not shown together: the button is hidden
            // while the camera is on.
            ShowCamera = !ShowCamera;

            if (Device.RuntimePlatform == Device.iOS)
            {
                ShowScanTagButton = !ShowCamera;
            }
        }

        /// <summary>
        /// Xác nhận dữ liệu
        /// </summary>
        private async void ConfirmAction()
        {
            if (CheckBusy()) return;

            try
            {
                // Unit packing needs a chosen product or material, because its request sends the
                // item Id and its additional information.
                if (PackingType == ChucNangXacNhanEnums.DongGoiUnit && _productMaterialSelected == null)
                {
                    await App.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("PleaseSelectProductOrIngredientMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                    return;
                }
                else if (PackingType == ChucNangXacNhanEnums.DongGoiUnit)
                {
                    // The user confirms the chosen name first; the position lookup and the request
                    // run only from the confirm button callback, and this method returns at once.
                    new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxPrompt")
                                            , App.translateMarkup.GetTranslate("AreYouSureThisNameMessage") + ":\n\""+NameItemSelect+"\"?"
                                            , App.translateMarkup.GetTranslate("CloseButton")
                                            , App.translateMarkup.GetTranslate("ConfirmButton"), async () =>
                    {
                        (bool, double, double) result = await CommonMethods.GetPosition(needAlert: true);
                        // GetPosition returns a success flag, latitude and longitude; without a
                        // position nothing is sent.
                        if (result.Item1 == false)
                            return;

                        Lat = result.Item2;
                        Lng = result.Item3;

                        if (PackingType == ChucNangXacNhanEnums.DongGoiUnit)
                        {
                            await Request_UnitPacking();
                        }
                    });
                    return;
                }

                (bool, double, double) position = await CommonMethods.GetPosition(needAlert: true);
                if (position.Item1 == false)
                    return;

                Lat = position.Item2;
                Lng = position.Item3;

                await Request_OtherPacking();
            }
            catch { }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets up state in the order the other methods rely on: the MessagingCenter subscription
        /// feeds RequestRFIDTag, and the collections exist before any tag read or fetch uses them.
        /// </summary>
        void Init()
        {
            //Đăng ký check reponse message từ app khi có sự kiện kết nối thành công
            MessagingCenter.Instance.Subscribe<byte[]>(this, KeyValue.PackingProduct.GetDescription(), RequestRFIDTag);

            _listTag = new ObservableCollection<TagTrueData>();
            _listProducts = new List<MInfoDanhMuc>();
            _listMaterial = new List<MInfoDanhMuc>();
            _listAdditional = new List<MProductAdditional>();
            LoadListOfProductsCommand = new Command(LoadProductsAndMaterialAction);
            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);
            SwitchCameraCommand = new Command(SwitchCameraAction);

            ckeckLocation = DependencyService.Get<IDeviceLocation>();

            // NFC listening starts only when CommonMethods.ValidateNFC passes.
            if (CommonMethods.ValidateNFC())
            {
                CrossNFC.Current.StartListening();
            }

            ShowScanStage = true;

            // For box and carton packing the parent tag page opens straight away; DongHop selects
            // the box texts and every other non-unit type the carton texts.
            if (PackingType != ChucNangXacNhanEnums.DongGoiUnit)
            {
                IsComboboxProductVisible = false;
                PageTitle = PackingType == ChucNangXacNhanEnums.DongHop? App.translateMarkup.GetTranslate("BoxPackageTitle") : App.translateMarkup.GetTranslate("CartonPackageTitle");
                ParentTagTitle = PackingType == ChucNangXacNhanEnums.DongHop ? App.translateMarkup.GetTranslate("BoxRFIDTagTitle") : App.translateMarkup.GetTranslate("CartonRFIDTagTitle");

                LoadScanParentPackView();
            }
            else
            {
                IsComboboxProductVisible = true;
                PageTitle = App.translateMarkup.GetTranslate("UnitPackageTitle");
            }

            // The product picker and the parent tag field are never visible together.
            IsParentTagIdVisible = !IsComboboxProductVisible;

            if (Device.RuntimePlatform == Device.iOS)
            {
                ShowScanTagButton = true;
            }
        }

        /// <summary>
        /// The first call sets IsBusy and returns false so the caller goes on; a one-shot timer
        /// clears the flag a second later, and calls in between return true. Example: taps at 0 s
        /// and 0.5 s run only the first action, a tap at 1.2 s runs again.
        /// </summary>
        bool CheckBusy()
        {
            if (IsBusy) return true;

            IsBusy = true;
            // Returning false from the timer callback stops the timer after one run.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                IsBusy = false;
                return false;
            });
            return false;
        }

        /// <summary>
        /// Shows a busy popup, runs both list requests and the additional information request on
        /// one background task, then removes the popup.
        /// </summary>
        async Task Request_ProductsAndMaterials_Data()
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            await ExtensionMethods.PushOneRgPopup(popupBusy, true);
            await Task.Run(() =>
            {
                // Both list requests send the same manager and user IDs read from
                // Application.Current.Properties.
                string forManager = Application.Current.Properties["ForManager"]?.ToString();
                string guid = Application.Current.Properties["Id"]?.ToString();

                MInfoDanhMuc_RS response = new MInfoDanhMuc_RS();
                // A list is replaced only by a successful response with at least one item;
                // otherwise it keeps its earlier value, which after Init is empty.
                if (request.RequestHanhTrinh(ref response, ApiGetProductList, new MInfoDanhMucNSanPham_RQ { ForManager = forManager, GuidUser = guid }))
                {
                    if (response.isSuccess)
                    {
                        if (response.data?.Count > 0)
                        {
                            _listProducts = response.data;
                        }
                    }
                }

                response = new MInfoDanhMuc_RS();
                if (request.RequestHanhTrinh(ref response, ApiGetMaterialList, new MInfoDanhMucNguyenLieu_RQ { ForManager = forManager, GuidUser = guid }))
                {
                    if (response.isSuccess)
                    {
                        if (response.data?.Count > 0)
                        {
                            _listMaterial = response.data;
                        }
                    }
                }

                // Runs synchronously in the same background task, after the two list requests.
                Request_ProductAdditionalInformation_Data();
            });
            await ExtensionMethods.RemoveRgPopup(popupBusy, true);

            // Shows the scan prompt again when no tags are listed.
            ShowScanStage = !ShowListID;
        }

        /// <summary>
        /// Same rule as the lists: _listAdditional is replaced only by a successful, non-empty
        /// response; this request model carries no user fields.
        /// </summary>
        private void Request_ProductAdditionalInformation_Data()
        {
            MProductAdditional_Response response = new MProductAdditional_Response();
            if (request.RequestHanhTrinh(ref response, ApiGetAdditionalList, new MProductAdditional_RQ()))
            {
                if (response.isSuccess)
                {
                    if (response.Data?.Count > 0)
                    {
                        _listAdditional = response.Data;
                    }
                }
            }
        }

        /// <summary>
        /// Validate nhãn cảm trước khi thêm vào danh sách 
        /// </summary>
        /// <param name="stickID"></param>
        private async void RequestRFIDTag(byte[] stickID)
        {
            // Receives NFC reads published under the packing key; the raw tag bytes become a hex
            // string used as the tag ID.
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);

            // A tag already listed is not added again and a toast is shown. NoID is taken before
            // the insert: with two tags listed, a new tag gets NoID 3 and goes to index 0, so the
            // newest tag sits on top with the highest number.
            if (ListTag.Where(x => x.StickID == _StickID).FirstOrDefault() == null)
            {
                ListTag.Insert(0, new TagTrueData()
                {
                    NoID = (ListTag.Count + 1),
                    ProductID = IDProduct,
                    StickID = _StickID
                }); ;
            }
            else
            {
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") +" \"" + _StickID + "\" "+App.translateMarkup.GetTranslate("TagExistedMessage2"));
            }

            // Visibility is recomputed after every read, duplicate or not, and the NFC scan button
            // is hidden until listening restarts.
            ShowListID = ListTag != null && ListTag.Count > 0;
            ShowScanStage = !ShowListID;
            ShowScanTagButton = false;

            // On iOS listening restarts 3.5 seconds later on the main thread through
            // ShowScanTagAction, which shows the button again; the timer runs once because its
            // callback returns false.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(3500), () =>
                {
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        ShowScanTagAction();
                    });
                    return false;
                });
            }
        }

        /// <summary>
        /// Validate QrCode trước khi thêm vào danh sách
        /// </summary>
        /// <param name="qrcode"></param>
        public async void RequestQRCodeTag(string qrcode)
        {
            // Called from outside with the camera's decoded text. Only codes containing the
            // tracking path are read, and the ID is the text after the last slash with tabs
            // removed.
            string stickID = "";

            if (qrcode.Contains("tracking.example/hanh-trinh-san-pham/"))
            {
                stickID = qrcode.Split('/').Last()?.Replace("\t", "");
            }

            // The ID must start with the QRTD- prefix; a code without the tracking path leaves
            // stickID empty and ends here, and the toast quotes the whole code. Example: a
            // matching code ending in /QRTD-0001 gives QRTD-0001.
            if (stickID.StartsWith("QRTD-"))
            {
                // De-duplication and numbering work as in RequestRFIDTag.
                if (ListTag.Where(x => x.StickID == stickID).FirstOrDefault() == null)
                {
                    ListTag.Insert(0, new TagTrueData()
                    {
                        NoID = (ListTag.Count + 1),
                        ProductID = IDProduct,
                        StickID = stickID
                    }); ;
                }
                else
                {
                    App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + stickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));
                }
            }
            else
            {
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + qrcode + "\" " + App.translateMarkup.GetTranslate("NotSubTagMessage"));
            }

            // Unlike the NFC path, ShowScanTagButton is left as it is and no listening restart is
            // scheduled.
            ShowListID = ListTag != null && ListTag.Count > 0;
            ShowScanStage = !ShowListID;
        }

        /// <summary>
        /// Posts the listed tags for unit packing; with an empty list it shows a notice and sends
        /// nothing.
        /// </summary>
        async Task Request_UnitPacking()
        {
            BusyPopupPage busyPopup = new BusyPopupPage();
            if (ListTag.Count > 0)
            {
                await ExtensionMethods.PushOneRgPopup(busyPopup, true);
                await Task.Run(() =>
                {
                    MBase Model = new MBase();
                    // IDs are collected in list order, newest first.
                    List<string> valueTag = new List<string>();
                    foreach (var item in ListTag)
                    {
                        valueTag.Add(item.StickID);
                    }

                    // Role 25 is sent as is for unit packing; if any extra detail has no unit,
                    // nothing is sent and the busy popup is removed.
                    bool rs;
                    try
                    {
                    // The payload carries the position from ConfirmAction, the selected item's Id,
                    // the current TruePoint RFID, the tag IDs and each additional information
                    // entry as a unit Id and value pair.
                    rs = request.RequestHanhTrinh(ref Model, ApiUnitPacking, 
                        new MWarehouseTrackingData_RQ() { 
                            lat = Lat, lng = Lng, 
                            Role = 25, 
                            GuidUser = Application.Current.Properties["Id"]?.ToString(),
                            ForManagerUser = Application.Current.Properties["ForManager"]?.ToString(),
                            GuidProduct = _productMaterialSelected.Item.Id,
                            TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                            Rfid = valueTag,
                            DanhSachThongTinBoSung = _productMaterialSelected.AdditionalInfo.ConvertAll(m => new MAdditionalInformationForRequest()
                            {
                                IdDonVi = m.IdProductUnit.Value,
                                GiaTri = m.Value
                            })
                        });
                    }
                    catch
                    {
                        // The popup is removed on the main thread, and returning here skips the
                        // result dialog.
                        Device.BeginInvokeOnMainThread(async () => await ExtensionMethods.RemoveRgPopup(busyPopup, true));
                        return;
                    }
                    // Results are shown back on the main thread; the dialog shows the success text
                    // or the server's message.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExtensionMethods.RemoveRgPopup(busyPopup, true);
                        await App.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), (Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message), App.translateMarkup.GetTranslate("CloseButton"));

                        // Success clears the list so the next batch starts empty.
                        if (rs && Model.isSuccess)
                        {
                            ListTag.Clear();
                        }

                        // Nếu có NFC ID lỗi thì show màu đỏ và dấu "X"
                        // Nếu không có thì show màu xanh và dấu "V"
                        else
                        {
                            // GetListOfTagRFID takes tag IDs from the server message; when it
                            // yields none, the tags keep their earlier state.
                            var items = Model.message.GetListOfTagRFID();
                            if (items != null && items.Count > 0)
                            {
                                var icon = new BeldaNex.FontAwesomeIcon();
                                foreach (var item in ListTag)
                                {
                                    if (items.Contains(item.StickID))
                                    {
                                        item.Status = icon.ICON_TIMES;
                                        item.Colorstatus = Color.Red.GetHexString();
                                    }
                                    else
                                    {
                                        item.Status = icon.ICON_CHECK;
                                        item.Colorstatus = Color.Green.GetHexString();
                                    }
                                }
                            }
                        }
                    });
                });
            }
            else
            {
                // With no tags no request is made, and the user is told there is nothing to save.
                await ExtensionMethods.RemoveRgPopup(busyPopup, true);
                await App.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("NotAnyTagToSaveMessage"), App.translateMarkup.GetTranslate("CloseButton"));
            }
        }

        /// <summary>
        /// Posts the listed tags as children of RootTagID for box or carton packing; with an empty
        /// list it only shows a notice.
        /// </summary>
        async Task Request_OtherPacking()
        {
            BusyPopupPage busyPopup = new BusyPopupPage();
            if (ListTag.Count > 0)
            {
                await ExtensionMethods.PushOneRgPopup(busyPopup, true);
                await Task.Run(() =>
                {
                    MBase Model = new MBase();
                    List<string> valueTag = new List<string>();

                    foreach (var item in ListTag)
                    {
                        valueTag.Add(item.StickID);
                    }

                    MPacking_RQ input = null;
                    // The modes differ only in their flags: box sets IsUnit and IsBox, carton sets
                    // IsBox and IsCarton. Any other type leaves input null.
                    switch (PackingType)
                    {
                        case ChucNangXacNhanEnums.DongHop:
                            input = new MPacking_RQ()
                            { 
                                RfiD_CapDo = RootTagID,
                                RfiDs = valueTag,
                                GuidUser = Application.Current.Properties["Id"]?.ToString(),
                                TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                                ForManager = Application.Current.Properties["ForManager"]?.ToString(),
                                IsUnit = true,
                                IsBox = true, 
                                IsCarton = false
                            };
                            break;

                        case ChucNangXacNhanEnums.DongThung:
                            input = new MPacking_RQ()
                            {
                                RfiD_CapDo = RootTagID,
                                RfiDs = valueTag,
                                GuidUser = Application.Current.Properties["Id"]?.ToString(),
                                TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                                ForManager = Application.Current.Properties["ForManager"]?.ToString(),
                                IsUnit = false,
                                IsBox = true,
                                IsCarton = true
                            };
                            break;

                        default:
                            break;
                    }

                    bool rs = request.RequestHanhTrinh(ref Model, ApiOtherPacking, input);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExtensionMethods.RemoveRgPopup(busyPopup, true);
                        await App.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), (Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message), App.translateMarkup.GetTranslate("CloseButton"));

                        // After success the parent tag is cleared and the parent scan page opens
                        // again, so each package starts from its own parent tag.
                        if (rs && Model.isSuccess)
                        {
                            RootTagID = string.Empty;
                            ListTag.Clear();
                            LoadScanParentPackView();
                        }
                        // Nếu có NFC ID lỗi thì show màu đỏ và dấu "X"
                        // Nếu không có thì show màu xanh và dấu "V"
                        else
                        {
                            // Failed tags are marked the same way as in Request_UnitPacking.
                            var items = Model.message.GetListOfTagRFID();
                            if (items != null && items.Count > 0)
                            {
                                var icon = new BeldaNex.FontAwesomeIcon();
                                foreach (var item in ListTag)
                                {
                                    if (items.Contains(item.StickID))
                                    {
                                        item.Status = icon.ICON_TIMES;
                                        item.Colorstatus = Color.Red.GetHexString();
                                    }
                                    else
                                    {
                                        item.Status = icon.ICON_CHECK;
                                        item.Colorstatus = Color.Green.GetHexString();
                                    }
                                }
                            }
                        }
                    });
                });
            }
            else
            {
                // With no tags no request is made, and the user is told there is nothing to save.
                await ExtensionMethods.RemoveRgPopup(busyPopup, true);
                await App.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("NotAnyTagToSaveMessage"), App.translateMarkup.GetTranslate("CloseButton"));
            }
        }

        /// <summary>
        /// Pushes HFRFIDResultPage modally with two prompts naming a box for DongHop and a carton
        /// otherwise. A read sets RootTagID and closes the modal; closing that page runs the same
        /// steps as the close command, including the confirmation when tags are listed.
        /// </summary>
        void LoadScanParentPackView()
        {
            string bag = PackingType == ChucNangXacNhanEnums.DongHop ? App.translateMarkup.GetTranslate("BoxTitle") : App.translateMarkup.GetTranslate("CartonTitle");
            string title1 = App.translateMarkup.GetTranslate("PleasePutDeviceTopTagMessage") + " " + bag;
            string title2 = App.translateMarkup.GetTranslate("ScanTagMessage") + " " + bag;
            HFRFIDResultPage page = new HFRFIDResultPage(title1, title2);
            
            page.ResultEvent += (s, e) =>
            {
                RootTagID = e;
                App.Current.MainPage.Navigation.PopModalAsync();
            };
            page.CloseEvent += (s, e) =>
            {
                ClosePageAction();
            };
        
            App.Current.MainPage.Navigation.PushModalAsync(page);
        }
        #endregion
    }
}
