/*
 * Runs an NFC scanning screen for one gate function. Tags read by the device arrive through
 * MessagingCenter and are collected into List without duplicates. The submit command sends them to
 * a server endpoint chosen by the gate's ChucNangClient code. For code 25, the constructor first
 * loads a product list and asks for a root tag through a modal reader page. Submitting then checks
 * location permission and GPS, captures coordinates and posts an intake request. For codes 19 and
 * 26, submitting posts the collected tag IDs to an activation endpoint, and every server call runs
 * on a background task behind a busy popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.NFC;
using Xamarin.Forms.Xaml;
using static GalteVio.Common.Utils.CommonMethods;
using GalteVio.Models;
using GalteVio.Models.Demo;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using GalteVio.Common.Utils;
using GalteVio.Views.PopupView;
using GalteVio.Models.GateUser;
using GalteVio.Service.Interface;
using Rg.Plugins.Popup.Services;
using GalteVio.Views.Demo;
using Newtonsoft.Json;
using GalteVio.Service;

namespace GalteVio.ViewModels.Demo
{
    public class VMInputPoached : BindingExtent
    {
        /// <summary>
        /// Product ID copied into each new tag and sent as GuidProduct in the intake request.
        /// </summary>
        private string IDProduct = string.Empty;
        /// <summary>
        /// Parent tag read from the modal reader page and sent as MaCha; while it is empty, the
        /// code 25 submit path opens the reader again before sending.
        /// </summary>
        private string RootIDProduct = string.Empty;
        public MGateUser GateID;
        IDeviceLocation ckeckLocation;
        /// <summary>
        /// Endpoint paths set per gate code, the first two here and the intake path in the submit
        /// command; a code outside 19, 25 and 26 leaves them null.
        /// </summary>
        string APINhapXuat, APILayDanhSachSanPham, APIKichHoat;
        /// <summary>
        /// Customer for the intake request; IsXuatBan is true only when its Id is non-empty, and
        /// CustommerPopup_InfoCustomer replaces it.
        /// </summary>
        InfoUser customer;
        public VMInputPoached(MGateUser mGate)
        {
            GateID = mGate;
            customer = new InfoUser();
            // Each byte array published under this message name is handed to RequestRFIDTag.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "NFCMessageReceived_SUTruePointSettingPageDemo", (stickID) =>
            {
                RequestRFIDTag(stickID);
            });
            List = new ObservableCollection<TagTrueData>();
            _listProDuct = new List<MProduct>();
            ClickSelectProduct = new Command(SelectProDuctActive);
            SetListStickIDProduct = new Command(SetListStickIDProDuctActive);
            ClosePage = new Command(ClosePageActive);
            ShowScanStage = true;
            ckeckLocation = DependencyService.Get<IDeviceLocation>();
            // The gate code picks the setup: 25 loads products and then opens the root-tag reader,
            // while 19 and 26 only choose the activation endpoint.
            switch (mGate.ChucNangClient)
            {
                case 25: //// nhập kho lưu thông
                    APILayDanhSachSanPham = "/api/TrueData/GetSanPham";
                    // The callback runs only when the product request succeeds with at least one
                    // product, so otherwise RootIDProduct stays empty until the submit command
                    // asks for it.
                    LoadListProDuct(() => 
                    {
                        var reader = new Views.RFIDResult.HFRFIDResultPage($"Vui lòng đặt thiết bị tem sản phẩm chế biến!","");
                        Application.Current.MainPage.Navigation.PushModalAsync(reader);
                        // The handler is attached after the push and stores the reader's result as
                        // text in RootIDProduct.
                        reader.ResultEvent += (s, e) =>
                        {
                            RootIDProduct = e.ToString();
                        };
                    });
                    ShowSelectProduct = true;
                    break;
                case 19: ////Kích hoạt TruePoint
                    APIKichHoat = "/api/TrueData/UpdateRFID";
                    break;
                case 26: ////Kích hoạt Lưu thông
                    APIKichHoat = "/api/TrueData/UpdateKichHoatLuuThong";
                    break;
                default:
                    break;
            }
            // Listening starts for every gate code, including ones the switch leaves without
            // endpoints.
            CrossNFC.Current.StartListening();
        }
        /// <summary>
        /// Starts true; the first scanned tag turns it off and turns ShowListID on.
        /// </summary>
        bool _showScanStage;
        public bool ShowScanStage
        {
            get
            {
                return _showScanStage;
            }
            set
            {
                SetProperty(ref _showScanStage, value);
            }
        }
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

        bool _showSelectProduct;
        public bool ShowSelectProduct
        {
            get
            {
                return _showSelectProduct;
            }
            set
            {
                SetProperty(ref _showSelectProduct, value);
            }
        }
        /// <summary>
        /// Coordinates filled by SendIntake; when no real location is read they keep their previous
        /// values, zero at first.
        /// </summary>
        double Lat, Lng;
        /// <summary>
        /// Replaced by the server's product list only when that list holds at least one item.
        /// </summary>
        List<MProduct> _listProDuct;
        ObservableCollection<TagTrueData> _list;
        public ObservableCollection<TagTrueData> List
        {
            get
            {
                return _list;
            }
            set
            {
                SetProperty(ref _list, value);
            }
        }
        /// <summary>
        /// Default label until a product selection arrives through PopupProduct_ItemSelect.
        /// </summary>
        string _nameItemSelect = "Chọn sản phẩm";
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
        ICommand _clickSelectProduct;
        public ICommand ClickSelectProduct
        {
            get
            {
                return _clickSelectProduct;
            }
            set
            {
                SetProperty(ref _clickSelectProduct, value);
            }
        }
        ICommand _setListStickIDProduct;
        public ICommand SetListStickIDProduct
        {
            get
            {
                return _setListStickIDProduct;
            }
            set
            {
                SetProperty(ref _setListStickIDProduct, value);
            }
        }
        ICommand _closePage;
        public ICommand ClosePage
        {
            get
            {
                return _closePage;
            }
            set
            {
                SetProperty(ref _closePage, value);
            }
        }
        void SelectProDuctActive()
        {
            try
            {
                var int1 = _listProDuct.Count;
            }
            catch { }
        }
        /// <summary>
        /// Submit command: 19 and 26 post activation, 25 posts intake once a root tag is known, and
        /// other codes do nothing.
        /// </summary>
        void SetListStickIDProDuctActive()
        {
            switch (GateID.ChucNangClient)
            {
                case 19://// kích hoạt truepoint    19
                    SendActivation();
                    break;
                case 26: //// kích hoạt lưu thông     26
                    SendActivation();
                    break;
                case 25: ////nhập kho lưu thông
                    APINhapXuat = "/api/TrueData/NhapKho";
                    // Without a root tag, the reader page opens and the intake is sent from its
                    // result handler instead of directly.
                    if (string.IsNullOrEmpty(RootIDProduct))
                    {
                        var reader = new Views.RFIDResult.HFRFIDResultPage($"Vui lòng đặt thiết bị tem sản phẩm chế biến!", "");
                        Application.Current.MainPage.Navigation.PushModalAsync(reader);
                        reader.ResultEvent += (s, e) =>
                        {
                            RootIDProduct = e.ToString();
                            SendIntake();
                        };
                    }
                    else
                        SendIntake();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Pushes the busy popup without awaiting it, then on a background task copies each tag's
        /// StickID into an MActionTruePoint_RQ and posts it to APIKichHoat. Back on the main
        /// thread, it removes the popup and reports success or failure from model.isSuccess. The
        /// list is cleared only when both rs and isSuccess are true, so tags from a failed call
        /// stay for another attempt.
        /// </summary>
        void SendActivation()
        {
            BusyPopupPage busyPage = new BusyPopupPage();
            PopupNavigation.Instance.PushAsync(busyPage);
            Task.Run(() =>
            {
                var model = new MBase();
                List<string> tags = new List<string>();
                foreach (var item in List)
                {
                    tags.Add(item.StickID);
                }
                var requestExample = new MActionTruePoint_RQ { rfiDs = tags };
                bool rs = request.Requests<MBase, MActionTruePoint_RQ>(ref model, APIKichHoat, requestExample);
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.Instance.RemovePageAsync(busyPage);
                    Application.Current.MainPage.DisplayAlert("Thông báo", model.isSuccess ? GateID.gate_name + " Thành công!" : GateID.gate_name + " Thất bại!", "Đóng");
                    if (rs && model.isSuccess)
                    {
                        List.Clear();
                    }
                });
            });
        }
        /// <summary>
        /// Gets a location first and then posts the intake. Permission Unknown or Denied shows an
        /// explanation and requests it; otherwise, with GPS available, permission is requested and
        /// the location is read; with GPS off, a message is shown and the method stops. Any
        /// exception removes the busy popup if it is still shown and reports failure with the gate
        /// name.
        /// </summary>
        async void SendIntake()
        {
            BusyPopupPage busyPage = new BusyPopupPage();
            try
            {
                // Checks permission without prompting; any status other than Unknown or Denied
                // moves on to the GPS check.
                var statusCheckLocation = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                // Kiểm tra quyền GPS
                if (statusCheckLocation == PermissionStatus.Unknown || statusCheckLocation == PermissionStatus.Denied)
                {
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert("Yêu cầu quyền truy cập", $"Ứng dụng cần xác định vị trí điểm danh của bạn\nVui lòng cấp quyền trong {(Device.RuntimePlatform == "iOS" ? "\"Setting -> ASC-STUDENT -> Location\"" : "\"Setting -> Apps\"")}", "Đóng");
                        // The request runs after the user closes the explanation; only Granted
                        // leads to a location read, and any other result shows platform-specific
                        // instructions.
                        var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                        if (status == PermissionStatus.Granted)
                        {
                            await Device.InvokeOnMainThreadAsync(async () =>
                            {
                                await PopupNavigation.Instance.PushAsync(busyPage, true);
                                await Task.Run(async () =>
                                {
                                    // Medium-accuracy read off the main thread; a null result
                                    // leaves Lat and Lng unchanged.
                                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                                    // Locations from a mock provider are not stored; instead the
                                    // user is warned and the busy popup is removed.
                                    if (location != null && !location.IsFromMockProvider)
                                    {
                                        this.Lat = location.Latitude;
                                        this.Lng = location.Longitude;
                                    }
                                    else if (location != null)
                                    {
                                        await Device.InvokeOnMainThreadAsync(async () =>
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng sử dụng vị trí thật", "Đóng");
                                            await busyPage.RemoveRgPopup(true);
                                            return;
                                        });
                                    };
                                });
                            });
                        }
                        else
                        {
                            if (Device.RuntimePlatform == "iOS")
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Ứng dụng cần xác định vị trí điểm danh của bạn\n Để cấp quyền bạn vào 'Cài đặt -> True Data -> Vị trí'", "Đóng");
                            else
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Ứng dụng cần xác định vị trí điểm danh của bạn\n Để cấp quyền bạn vào 'Cài đặt -> Ứng dụng -> True Data -> Quyền truy cập -> Vị trí'", "Đóng");
                        }
                    });
                }
                else if (ckeckLocation.isGpsAvailable())
                {
                    // Request for ACCESS_FINE_GOCATION
                    var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                    // Same location read as the branch above, reached when permission was not
                    // Unknown or Denied and GPS is available.
                    if (status == PermissionStatus.Granted)
                    {
                        await Device.InvokeOnMainThreadAsync(async () =>
                        {
                            await PopupNavigation.Instance.PushAsync(busyPage, true);
                            await Task.Run(async () =>
                            {
                                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                                if (location != null && !location.IsFromMockProvider)
                                {
                                    this.Lat = location.Latitude;
                                    this.Lng = location.Longitude;
                                }
                                else if (location != null)
                                {
                                    await Device.InvokeOnMainThreadAsync(async () =>
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng sử dụng vị trí thật", "Đóng");
                                        await busyPage.RemoveRgPopup(true);
                                        return;
                                    });
                                };
                            });
                        });
                    }
                    else
                    {
                        if (Device.RuntimePlatform == "iOS")
                            await Application.Current.MainPage.DisplayAlert("Thông báo", "Ứng dụng cần xác định vị trí điểm danh của bạn\n Để cấp quyền bạn vào 'Cài đặt -> True Data -> Vị trí'", "Đóng");
                        else
                            await Application.Current.MainPage.DisplayAlert("Thông báo", "Ứng dụng cần xác định vị trí điểm danh của bạn\n Để cấp quyền bạn vào 'Cài đặt -> Ứng dụng -> True Data -> Quyền truy cập -> Vị trí'", "Đóng");
                        // A refused permission in this branch ends the method without sending
                        // anything.
                        return;
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Ứng dụng cần xác định vị trí điểm danh của bạn\n Mở lại vị trí'", "Đóng");
                    return;
                }
                // Removes the popup pushed for the location step before it is pushed again for the
                // upload.
                await PopupNavigation.Instance.RemovePageAsync(busyPage, true);

                // An empty tag list skips the server call and shows a message that there is no
                // RFID to process.
                if (List.Count > 0)
                {

                    await PopupNavigation.Instance.PushAsync(busyPage, true);
                    await Task.Run(() =>
                    {
                        var model = new MBase();
                        List<string> tags = new List<string>();
                        foreach (var item in List)
                        {
                            tags.Add(item.StickID);
                        }
                        // For example, a customer with Id "abc" sets IsXuatBan to true, while a
                        // null or empty Id sets it to false.
                        bool IsXuatBan = !string.IsNullOrEmpty(customer.Id);
                        // Sends the gate's server code, customer, product, root tag, current user
                        // Id from Application properties, coordinates converted from double to
                        // decimal, and all tag IDs.
                        bool rs = request.Requests<MBase, MXuatNhapSanPham_RQ>(ref model, APINhapXuat, new MXuatNhapSanPham_RQ
                        {
                            EnumChucNang = GateID.ChucNangSerVer,
                            GuidKhachHang = customer.Id,
                            GuidProduct = IDProduct,
                            MaCha = RootIDProduct,
                            GuidUser = Application.Current.Properties["Id"]?.ToString(),
                            IsXuatBan = IsXuatBan,
                            Lat = Convert.ToDecimal(Lat),
                            Lng = Convert.ToDecimal(Lng),
                            RFID = tags
                        });
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await busyPage.RemoveRgPopup(true);
                            // The result text depends only on model.isSuccess, and the list is
                            // kept either way.
                            await Application.Current.MainPage.DisplayAlert("Thông báo", model.isSuccess ? GateID.gate_name + " Thành công!" : GateID.gate_name + " Thất bại!", "Đóng");
                        });
                    });
                }
                else
                {
                    // The popup may already be gone here, so it is removed only if it is still on
                    // the stack.
                    if (PopupNavigation.Instance.PopupStack.Contains(busyPage))
                        await PopupNavigation.Instance.RemovePageAsync(busyPage, true);
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Không có RFID để thực thi!", "Đóng");
                }
            }
            catch
            {
                // Moves onto the main thread before touching popups and alerts.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    if (PopupNavigation.Instance.PopupStack.Contains(busyPage))
                        await PopupNavigation.Instance.RemovePageAsync(busyPage, true);
                    await Application.Current.MainPage.DisplayAlert("Thông báo", GateID.gate_name + " Thất bại!", "Đóng");
                });
            }
        }
        /// <summary>
        /// Pops this page from the navigation stack without awaiting.
        /// </summary>
        void ClosePageActive()
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }
        /// <summary>
        /// Only the product name label changes; IDProduct keeps its value.
        /// </summary>
        void PopupProduct_ItemSelect(object sender, MProduct e)
        {
            NameItemSelect = e.Ten;
        }
        /// <summary>
        /// Replaces the customer used by SendIntake, which decides IsXuatBan.
        /// </summary>
        void CustommerPopup_InfoCustomer(object sender, InfoUser e)
        {
            customer = e;
        }
        /// <summary>
        /// Fetches products from APILayDanhSachSanPham with an empty string body on a background
        /// task. On the main thread, it keeps the data and runs action only when the call and
        /// isSuccess are true and data has at least one item, then removes the busy popup in every
        /// case.
        /// </summary>
        void LoadListProDuct(Action action = null)
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            PopupNavigation.Instance.PushAsync(popupBusy);
            Task.Run(() =>
            {
                MProduct_RP model = new MProduct_RP();
                bool rs = request.Requests<MProduct_RP, string>(ref model, APILayDanhSachSanPham, "");
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (rs && model.isSuccess)
                    {
                        if ((model.data?.Count ?? 0) > 0)
                        {
                            _listProDuct = model.data;
                            action?.Invoke();
                        }
                    }
                    PopupNavigation.Instance.RemovePageAsync(popupBusy);
                });
            });
        }

        /// <summary>
        /// Converts the raw bytes with ByteArrayToHexString and adds a tag carrying the current
        /// IDProduct, unless that ID is already in List. A duplicate shows a toast for 1000 ms
        /// instead, so scanning the same tag twice gives one entry and one toast. Either way, the
        /// scan prompt hides and the list shows.
        /// </summary>
        private async void RequestRFIDTag(byte[] stickID)
        {
            var _StickID = ByteArrayToHexString(stickID);
            var item = List.Where(x => x.StickID == _StickID).FirstOrDefault();
            if (item == null)
            {
                var tag = new TagTrueData
                {
                    ProductID = IDProduct,
                    StickID = _StickID
                };
                List.Add(tag);
            }
            else
            {
                await Application.Current.MainPage.DisplayToastAsync($"Thẻ mã " + _StickID + "đã được thêm!", 1000);
            }
            ShowScanStage = false;
            ShowListID = true;
        }
    }
}
