/*
 * Drives a warehouse-export screen: tags are collected from NFC messages or QR scans into an
 * observable list, a receiver is picked, and the list is sent to the server with the device
 * position. Init subscribes RequestRFIDTag to byte-array messages and starts NFC listening.
 * RequestRFIDTag and RequestQRCodeTag both drop duplicate StickIDs and flip the list and
 * scan-stage flags. LoadListOfCustomersAction fetches and caches true points and customers, then
 * opens a picker whose choice sets Customer, NameItemSelect and _isXuatBan; ConfirmAction reads
 * these to build the export request. CheckBusy debounces the load, confirm and close commands
 * together, and ClosePageAction removes the message subscription when the page itself is popped.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.ProductDataTracking;
using GalteVio.Models.SuperUser;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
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
using static GalteVio.Common.Utils.ExtensionMethods;

namespace GalteVio.ViewModels.ProductDataTracking
{
    /// <summary>
    /// Bound to the output-warehouse page; its bindable properties raise change notifications
    /// through SetProperty from BindingExtent.
    /// </summary>
    public class VMOutputWarehouse : BindingExtent
    {
        #region Field
        public string RootIDProduct = string.Empty;
        #region Request Api
        /// <summary>
        /// Relative paths passed to request.RequestHanhTrinh: ApiConfirm submits the export,
        /// ApiUpdateSuperUserCustomer saves a manually entered customer, and the two Get paths fill
        /// the receiver picker.
        /// </summary>
        string ApiConfirm = "/api/SelneBex/XuatKho";
        string ApiUpdateSuperUserCustomer = "/api/SelneBex/UpdateKhachHangXuatKho";
        string ApiGetSuperUserTruePoints = "/api/SelneBex/GetDanhSachTruePointNhaUngDungGiaiPhap";
        string ApiGetSuperUserCustomers = "/api/SelneBex/GetDanhSachKhachHangNhaUngDungGiaiPhap";
        #endregion
        #region Property Model
        string IDProduct;
        /// <summary>
        /// Receiver of the export. It is never null after Init, because each assignment uses a new
        /// object or the manual entry result, and ConfirmAction reads its fields without a null
        /// check.
        /// </summary>
        MCustomer Customer;
        #endregion
        #region Property Binding
        /// <summary>
        /// Set by CheckBusy and cleared by its one-second timer; it is not a bound property.
        /// </summary>
        bool IsBusy;
        bool _showScanStage;
        /// <summary>
        /// Position from the latest confirmed export, copied into the request model.
        /// </summary>
        double Lat, Lng;
        //Xuat kho danh cho nha ung dung
        string _nameItemSelect = App.translateMarkup.GetTranslate("SelectReceiver");

        /// <summary>
        /// Cached picker data, null until Request_TruePointsAndCustomers_Data gets a successful,
        /// non-empty answer. The customer list also grows when a manually entered customer is
        /// saved.
        /// </summary>
        List<MInfoDanhMuc> _truepointsNhaUngDung;
        List<MCustomer> _khachHangCuaNhaUngDung;
        /// <summary>
        /// Chooses which receiver GUID the export request carries: the customer GUID when true, the
        /// true point GUID when false.
        /// </summary>
        bool _isXuatBan;
        /// <summary>
        /// The tag handlers keep ShowListID and ShowScanStage opposite: the list shows once it has
        /// an item, and the scan prompt shows while it is empty.
        /// </summary>
        bool _showListID;
        /// <summary>
        /// Set true only on iOS, where a button restarts the NFC scan.
        /// </summary>
        bool _showScanTagButton;
        bool _showCamera;
        /// <summary>
        /// Scanned tags with the newest first. StickID is the duplicate key.
        /// </summary>
        ObservableCollection<TagTrueData> _list;
        ICommand _loadListOfCustomersCommand;
        ICommand _confirmCommand;
        ICommand _closePageCommand;
        ICommand _showScanTagCommand;
        ICommand _switchCameraCommand;
        #endregion
        #endregion

        #region Constructors
        public VMOutputWarehouse()
        {
            Init();
        }
        #endregion
        #region Getter - Setter
        public bool ShowScanStage { get => _showScanStage; set => SetProperty(ref _showScanStage, value); }
        public bool ShowListID { get => _showListID; set => SetProperty(ref _showListID, value); }
        public bool ShowScanTagButton { get => _showScanTagButton; set => SetProperty(ref _showScanTagButton, value); }
        public bool ShowCamera { get => _showCamera; set => SetProperty(ref _showCamera, value); }
        /// <summary>
        /// The tag handlers change the collection in place through _list, so the view updates from
        /// the ObservableCollection's own events, not from this setter.
        /// </summary>
        public ObservableCollection<TagTrueData> List { get => _list; set => SetProperty(ref _list, value); }
        public string NameItemSelect { get => _nameItemSelect; set => SetProperty(ref _nameItemSelect, value); }
        public ICommand LoadListOfCustomersCommand { get => _loadListOfCustomersCommand; set => SetProperty(ref _loadListOfCustomersCommand, value); }
        public ICommand ConfirmCommand { get => _confirmCommand; set => SetProperty(ref _confirmCommand, value); }
        public ICommand ClosePageCommand { get => _closePageCommand; set => SetProperty(ref _closePageCommand, value); }
        public ICommand ShowScanTagCommand { get => _showScanTagCommand; set => SetProperty(ref _showScanTagCommand, value); }
        public ICommand SwitchCameraCommand { get => _switchCameraCommand; set => SetProperty(ref _switchCameraCommand, value); }
        #endregion
        #region ICommand Actions
        /// <summary>
        /// Fills the picker caches if needed and opens the receiver picker. The choice updates the
        /// receiver state that ConfirmAction reads.
        /// </summary>
        async void LoadListOfCustomersAction()
        {
            try
            {
                // Returns at once if any debounced command ran within the last second.
                if (CheckBusy())
                    return;

                // Fetches only when both caches are empty. If either came back non-empty earlier,
                // the cached data is reused as it is.
                if (_khachHangCuaNhaUngDung.IsNullOrEmpty() && _truepointsNhaUngDung.IsNullOrEmpty())
                {
                    //Request lấy tổng dữ liệu từ server
                    await Request_TruePointsAndCustomers_Data();
                }

                // Either list may still be null here if the fetch failed or returned nothing.
                SelectCustomerPopup popup = new SelectCustomerPopup(_truepointsNhaUngDung, _khachHangCuaNhaUngDung);
                // The popup reports the kind of choice as a SelectCustomerPopup.ItemSelected value
                // in the sender and the chosen entry in e. Any other sender is ignored.
                popup.ResultEvent += (s, e) =>
                {
                    if (s is SelectCustomerPopup.ItemSelected)
                    {
                        switch (s)
                        {
                            case SelectCustomerPopup.ItemSelected.TruePoint:
                                // A TruePoint choice clears _isXuatBan: a transfer, not a sale.
                                // If it has no name, the translated receiver label is shown instead.
                                _isXuatBan = false; //khong xuat ban
                                Customer = new MCustomer { ID = e.ID };
                                NameItemSelect = string.IsNullOrEmpty(e.HoTen) ? App.translateMarkup.GetTranslate("CustomerReceiver") : e.HoTen;
                                break;
                            // A listed customer sets _isXuatBan (a sale) and shows the customer name.
                            case SelectCustomerPopup.ItemSelected.Customer:
                                _isXuatBan = true; //Xuat ban
                                Customer = new MCustomer { ID = e.ID };
                                NameItemSelect = e.HoTen;
                                break;
                            // AddNew only opens the manual entry popup. Customer and _isXuatBan
                            // change when that popup reports back through
                            // CustommerPopup_InfoCustomer.
                            case SelectCustomerPopup.ItemSelected.AddNew:
                                NhapThongTinKhachHang();
                                break;
                            default:
                                break;
                        }
                    }
                    else return;
                };
                // The empty catch below swallows failures from the fetch or the popup, so the
                // command does nothing on error.
                await popup.PushOneRgPopup(true);
            }
            catch { }
        }
        /// <summary>
        /// Back navigation closes the topmost popup before the page.
        /// </summary>
        void ClosePageAction()
        {
            if (CheckBusy())
                return;
            // SelectProductMaterialPopup is closed through its view model's ClosePageCommand
            // rather than being popped directly. Any other popup is popped.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                if (PopupNavigation.Instance.PopupStack.LastOrDefault().GetType() == typeof(SelectProductMaterialPopup))
                    (PopupNavigation.Instance.PopupStack.LastOrDefault() as SelectProductMaterialPopup).PageViewModel.ClosePageCommand?.Execute(null);
                else
                    PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // With no popup open, the page is popped and the subscription made in Init is
                // removed with the same key. Later NFC messages then no longer reach
                // RequestRFIDTag.
                App.Current.MainPage.Navigation.PopAsync();
                MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.OutputWarehouse.GetDescription());
            }
        }
        /// <summary>
        /// Re-arms NFC by stopping and then starting listening, so it works even if listening is
        /// already active. RequestRFIDTag's iOS timer calls it too. Exceptions are swallowed.
        /// </summary>
        void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    if (Device.RuntimePlatform == Device.iOS)
                        ShowScanTagButton = true;
                }
            }
            catch { }
        }
        /// <summary>
        /// On iOS the camera and the scan button are shown in turn. For example, ShowCamera going
        /// from false to true sets ShowScanTagButton to false.
        /// </summary>
        void SwitchCameraAction()
        {
            ShowCamera = !ShowCamera;
            if (Device.RuntimePlatform == Device.iOS)
                ShowScanTagButton = !ShowCamera;
        }
        /// <summary>
        /// Validates that a receiver is set, then hands the export work to a confirmation prompt.
        /// Once confirmed, the work gets the position, posts every StickID, and marks the list with
        /// the outcome.
        /// </summary>
        async void ConfirmAction()
        {
            try
            {
                if (CheckBusy())
                    return;

                // Since && binds tighter than ||, this passes when Customer.ID is set, or when
                // name, phone and address are all set, or when _isXuatBan is true. For example,
                // with an empty ID, only a name, and _isXuatBan false, the user is asked to select
                // a receiver.
                if (!string.IsNullOrEmpty(Customer.ID) || (!string.IsNullOrEmpty(Customer.HoTen) && !string.IsNullOrEmpty(Customer.SoDienThoai) && !string.IsNullOrEmpty(Customer.DiaChi) || _isXuatBan))
                {
                    // The export is wrapped in an action that goes to the CustomAlerPopPopup built
                    // at the end. Its prompt text names NameItemSelect.
                    Action action = new Action(async () =>
                    {
                        //Lấy tọa độ
                        var Pos = await CommonMethods.GetPosition(true);
                        // If the position lookup fails, the export stops with no message from this
                        // code.
                        if (!Pos.Item1)
                            return;

                        Lat = Pos.Item2;
                        Lng = Pos.Item3;

                        BusyPopupPage busyPopup = new BusyPopupPage();

                        // An empty list skips the server and shows the empty-basket alert in the
                        // else branch.
                        if (List.Count > 0)
                        {
                            await busyPopup.PushOneRgPopup(true);

                            // The request runs on a worker thread, and all UI changes are sent
                            // back with BeginInvokeOnMainThread.
                            await Task.Run(() =>
                            {
                                // Only one receiver GUID is filled from Customer.ID. For example,
                                // with _isXuatBan true and ID "A", the customer GUID is "A" and
                                // the true point GUID is null. Buyer name, address, phone and
                                // email are sent as they are.
                                MBase Model = new MBase();
                                List<string> RFID = new List<string>();
                                foreach (var item in List)
                                    RFID.Add(item.StickID);

                                //Model xuatkho
                                MWarehouseTrackingData_RQ xuatkho = new MWarehouseTrackingData_RQ()
                                {
                                    lat = Lat,
                                    lng = Lng,
                                    Role = 24,
                                    GuidUser = Application.Current.Properties["Id"]?.ToString(),
                                    ForManagerUser = Application.Current.Properties["ForManager"]?.ToString(),
                                    TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                                    Rfid = RFID,

                                    GuidTruePointXuatKho = _isXuatBan ? null : Customer.ID,
                                    GuidKhachHangXuatKho = _isXuatBan ? Customer.ID : null,
                                    HoTenNguoiMua = Customer.HoTen,
                                    DiaChiNguoiMua = Customer.DiaChi,
                                    SdtNguoiMua = Customer.SoDienThoai,
                                    EmailNguoiMua = Customer.Email,
                                    IsXuatBan = _isXuatBan
                                };
                                // RequestHanhTrinh fills Model through ref. The list is cleared
                                // only when both the returned flag and Model.isSuccess are true.
                                bool rs = request.RequestHanhTrinh(ref Model, ApiConfirm, xuatkho);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await busyPopup.RemoveRgPopup(true);
                                    // Shows the translated success text when isSuccess is true,
                                    // and the server's message otherwise.
                                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.isSuccess ? App.translateMarkup.GetTranslate("ExportedMessage") : Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                                    if (rs && Model.isSuccess)
                                        List.Clear();
                                    else
                                    {
                                        // On failure, tag IDs are parsed from the server message.
                                        // Listed items get a red close icon and all others a green
                                        // check. If nothing is parsed, the items stay unchanged.
                                        List<string> errorRFID = Model.message.GetListOfTagRFID();
                                        if (errorRFID != null && errorRFID.Count > 0)
                                        {
                                            foreach (var item in List)
                                            {
                                                if (errorRFID.Contains(item.StickID))
                                                {
                                                    item.Status = BeldaNex.FontAwesomeIcon.Close;
                                                    item.Colorstatus = Color.Red.GetHexString();
                                                }
                                                else
                                                {
                                                    item.Status = BeldaNex.FontAwesomeIcon.Check;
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
                            await busyPopup.RemoveRgPopup(true);
                            await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("EmptyBasketToExportMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                        }
                    });
                    // ConfirmButton and CloseButton label the prompt, and the action above is its
                    // confirm handler.
                    new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxPrompt"), App.translateMarkup.GetTranslate("ExportFor") + ":\n\"" + NameItemSelect + "\"?", App.translateMarkup.GetTranslate("CloseButton"), App.translateMarkup.GetTranslate("ConfirmButton"), action, null, 17, false);
                }
                else
                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("PleaseSelectReceiverMessage"), App.translateMarkup.GetTranslate("CloseButton"));
            }
            catch { }
        }
        #endregion
        #region Function
        /// <summary>
        /// Routes byte-array messages under the OutputWarehouse key to RequestRFIDTag, creates the
        /// empty tag list and receiver, wires the commands, and starts NFC listening if validation
        /// passes.
        /// </summary>
        void Init()
        {
            //Đăng ký nguồn thay đổi tranpastion
            MessagingCenter.Instance.Subscribe<byte[]>(this, EnumList.KeyValue.OutputWarehouse.GetDescription(), RequestRFIDTag);

            // Sets the backing field directly, since nothing is bound yet during construction.
            _list = new ObservableCollection<TagTrueData>();

            // An empty receiver has no ID and no name, phone or address. ConfirmAction can read it
            // without throwing and asks the user to select a receiver.
            Customer = new MCustomer();

            //Gán Icommands
            LoadListOfCustomersCommand = new Command(LoadListOfCustomersAction);
            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);
            SwitchCameraCommand = new Command(SwitchCameraAction);

            if (CommonMethods.ValidateNFC())
                CrossNFC.Current.StartListening();

            // Starting state: the scan prompt is visible and the list is hidden.
            ShowScanStage = true;
            if (Device.RuntimePlatform == Device.iOS)
                ShowScanTagButton = true;
        }
        /// <summary>
        /// Debounce shared by the commands that call it. The first call returns false and blocks
        /// the others for one second. For example, a confirm tap 0.5 s after a load tap returns
        /// true and is ignored, and a tap at 1.2 s proceeds.
        /// </summary>
        bool CheckBusy()
        {
            if (IsBusy)
                return true;
            IsBusy = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                IsBusy = false;
                return false;
            });
            return false;
        }
        #region Xuatkho: Nha Ung Dung
        /// <summary>
        /// Loads the picker data behind a busy popup. Both requests run in sequence on a worker
        /// thread and fill the caches.
        /// </summary>
        async Task Request_TruePointsAndCustomers_Data()
        {
            //Popup busy
            BusyPopupPage popupBusy = new BusyPopupPage();
            await popupBusy.PushOneRgPopup(true);

            await Task.Run(() =>
            {
                #region Variable public
                // Both requests send the same manager and user IDs from app properties, plus the
                // current true point RFID.
                string _ForManager = Application.Current.Properties["ForManager"]?.ToString();
                string _GiuidUser = Application.Current.Properties["Id"]?.ToString();
                #endregion
                //Truepoint có thể xuất ban của nha ung dung
                MInfoDanhMuc_RS _truepointsNhaUngDung_RS = new MInfoDanhMuc_RS();
                // The cache is replaced only on transport success, server success and a non-empty
                // list. If both caches stay empty, the next picker open fetches again.
                if (request.RequestHanhTrinh(ref _truepointsNhaUngDung_RS, ApiGetSuperUserTruePoints, new SuperUser_RQ() { ForManager = _ForManager, GuidUser = _GiuidUser, TruePoint = Setting.Instance.CurrentTruePoint?.RFID }) && _truepointsNhaUngDung_RS.isSuccess)
                {
                    if (_truepointsNhaUngDung_RS.data?.Count > 0)
                    {
                        _truepointsNhaUngDung = _truepointsNhaUngDung_RS.data;
                    }
                }

                //Khách hàng của nhà ứng dụng
                SuperUserCustomer_RS _khachHangCuaNhaUngDung_RS = new SuperUserCustomer_RS();
                // The customer request runs even if the true point request failed.
                if (request.RequestHanhTrinh(ref _khachHangCuaNhaUngDung_RS, ApiGetSuperUserCustomers, new SuperUser_RQ() { ForManager = _ForManager, GuidUser = _GiuidUser, TruePoint = Setting.Instance.CurrentTruePoint?.RFID }) && _khachHangCuaNhaUngDung_RS.isSuccess)
                {
                    if (_khachHangCuaNhaUngDung_RS.Data?.Count > 0)
                    {
                        _khachHangCuaNhaUngDung = _khachHangCuaNhaUngDung_RS.Data;
                    }
                }
            });

            await popupBusy.RemoveRgPopup(true);
            // Brings the scan-stage flag back in line with the list flag after the popup closes.
            ShowScanStage = !ShowListID;
        }
        #endregion
        /// <summary>
        /// Handles an NFC tag delivered through MessagingCenter. A new tag is added at the top of
        /// the list, and a duplicate only shows a toast.
        /// </summary>
        void RequestRFIDTag(byte[] stickID)
        {
            // The hex string of the tag bytes becomes its StickID.
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);
            //Check trùng
            var ishave = List.Where(x => x.StickID == _StickID).FirstOrDefault();
            if (ishave == null)
            {
                // NoID is computed before the insert. With 2 items, the new tag gets 3 and goes to
                // index 0, so the numbers count up while the newest tag sits on top.
                _list.Insert(0, new TagTrueData
                {
                    NoID = _list.Count + 1,
                    ProductID = IDProduct,
                    StickID = _StickID
                });
            }
            else
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));

            // The flags are updated for duplicates as well.
            ShowListID = (List != null && List.Count > 0) ? true : false;
            ShowScanStage = !ShowListID;
            ShowScanTagButton = false;
            // On iOS, ShowScanTagAction runs again after 3.5 seconds to re-arm the scan. Returning
            // false makes the timer fire only once.
            if (Device.RuntimePlatform == Device.iOS)
                Device.StartTimer(TimeSpan.FromMilliseconds(3500), () =>
                {
                    Device.InvokeOnMainThreadAsync(() => { ShowScanTagAction(); });
                    return false;
                });
        }
        /// <summary>
        /// Adds a QR-coded tag if its code yields a StickID with the expected prefix. Otherwise it
        /// shows a rejection toast with the raw code.
        /// </summary>
        public async void RequestQRCodeTag(string qrcode)
        {
            try
            {
                string _StickID = "";
                // Only codes containing the product tracking path are split. The last '/' segment,
                // with tabs removed, becomes the StickID; for example, ".../QRTD-7\t" gives
                // "QRTD-7". Other codes keep an empty StickID and are rejected below.
                if (qrcode.Contains("tracking.example/hanh-trinh-san-pham/"))
                {
                    string[] arr = qrcode.Split('/');
                    _StickID = arr[(arr.Length - 1)]?.Replace("\t", "");
                }
                if (_StickID.StartsWith("QRTD-"))
                {
                    //Check trùng
                    var ishave = List.Where(x => x.StickID == _StickID).FirstOrDefault();
                    if (ishave == null)
                    {
                        _list.Insert(0, new TagTrueData
                        {
                            NoID = _list.Count + 1,
                            ProductID = IDProduct,
                            StickID = _StickID
                        });
                    }
                    else
                        App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));
                }
                else
                {
                    App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + qrcode + "\" " + App.translateMarkup.GetTranslate("NotSubTagMessage"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and the flags below are still updated.
                Console.WriteLine((ex.InnerException ?? ex).ToString());
            }
            ShowListID = List != null && List.Count > 0 ? true : false;
            ShowScanStage = !ShowListID;
        }
        #region Nha ung dung: Them cung cap berbie manual
        /// <summary>
        /// Opens the manual entry popup with the current Customer. The result comes back through
        /// InfoCustomer.
        /// </summary>
        void NhapThongTinKhachHang()
        {
            CustommerPopupPage popup = new CustommerPopupPage(Customer);
            popup.InfoCustomer += CustommerPopup_InfoCustomer;
            PopupNavigation.Instance.PushAsync(popup, true);
        }
        /// <summary>
        /// Takes the entered customer as a sale receiver, so ConfirmAction's check passes. It then
        /// asks whether to save the customer on the server.
        /// </summary>
        async void CustommerPopup_InfoCustomer(object sender, MCustomer e)
        {
            Customer = e;
            NameItemSelect = e.HoTen;
            _isXuatBan = true;
            //Alert ask: có muốn lưu thông tin này vào server hay không?
            await Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("DoYouWantToSaveMessage"),
                App.translateMarkup.GetTranslate("SaveButton"), App.translateMarkup.GetTranslate("CloseButton"), () =>
            {
                // Runs only if the user picks Save. The request goes out on a worker thread.
                Task.Run(() =>
                {
                    MBase Model = new MBase();
                    UpdateSuperUserCustomer_RS superUserCustomer = new UpdateSuperUserCustomer_RS()
                    {
                        HoTen = e.HoTen,
                        Email = e.Email,
                        DiaChi = e.DiaChi,
                        SoDienThoai = e.SoDienThoai,
                        ForManager = Application.Current.Properties["ForManager"]?.ToString(),
                        GuidUser = Application.Current.Properties["Id"]?.ToString()
                    };
                    if (request.RequestHanhTrinh(ref Model, ApiUpdateSuperUserCustomer, superUserCustomer))
                    {
                        if (Model.isSuccess)
                        {
                            // On success the customer joins the cache, which is created if it was
                            // null. Because the cache is then non-empty, the next picker open
                            // skips the server fetch and shows this entry.
                            if (_khachHangCuaNhaUngDung == null)
                                _khachHangCuaNhaUngDung = new List<MCustomer>();
                            _khachHangCuaNhaUngDung.Add(e);
                        }
                    }
                    // The toast is shown on the main thread after the request returns.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayToastAsync(App.translateMarkup.GetTranslate("CustomerAddedMessage"), 2000);
                    });
                });
            });
        }
        #endregion
        #endregion
    }
}
