/*
 * Loads the journey record for one RFID tag from a server and exposes it to a journey page as
 * bindable properties and commands. The constructor stores the tag, wires each command and starts
 * RequestProductDetail. That method shows a busy popup, runs the request on a background task, and
 * then copies the first returned data element into the properties on the main thread. While
 * copying, it attaches material tag lists to one journey step, numbers the packaging rows, turns
 * HTML or URL strings into web view sources and works out the status text. The tap commands toggle
 * journey steps, open map and image popups, or push another instance of the same page for a
 * material or child product tag. The close command clears popups, raises OnClosePageEvent and pops
 * the modal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using GalteVio.Common.Utils;
using GalteVio.Views.Journey;
using GalteVio.Models.ProductJourney;
using GalteVio.ViewModels.BindingContextExtend;
using ZXing;
using GalteVio.ViewModels.Journey;
using GalteVio.Views.PopupView;
using GalteVio.Views.PopupView.Image;
using System.Collections.ObjectModel;
using GalteVio.Common;

namespace GalteVio.ViewModels.Journey
{
    /// <summary>
    /// Every property setter goes through SetProperty from BindingExtent, so the bound page is
    /// notified whenever the request fills or replaces a value.
    /// </summary>
    public class VMProductJourneyWithoutScan : BindingExtent
    {

       
        /// <summary>
        /// Name and description start as empty strings, so bindings have text before the response
        /// arrives. They may become null later, because they are copied with null-conditional
        /// access.
        /// </summary>
        private string _productName = "";
        private string _productDescription = "";
        /// <summary>
        /// The tag passed to the constructor and sent as Rfid in the journey request.
        /// </summary>
        public string StrStickID { get; set; }

        /// <summary>
        /// Raised by ClosePageAction just before the modal page is popped, so subscribers run while
        /// the page is still on the stack.
        /// </summary>
        public event EventHandler OnClosePageEvent;

        private bool _showVeChungToi;
        /// <summary>
        /// Set to true only after a successful load with data, and to false on both failure paths.
        /// </summary>
        public bool ShowVeChungToi 
        {
            get => _showVeChungToi;
            set =>SetProperty(ref _showVeChungToi, value);
        }

        public string ProductName
        {
            get => _productName;
            set => SetProperty(ref _productName, value);
        }

        public string ProductDescription
        {
            get => _productDescription;
            set => SetProperty(ref _productDescription, value);
        }

        private Color _colorTitle = Color.Black;
        public Color ColorTitle
        {
            get => _colorTitle;
            set => SetProperty(ref _colorTitle, value);
        }

        private MThongTinGS1 _thongtinGS1;
        public MThongTinGS1 ThongtinGS1
        {
            get => _thongtinGS1;
            set => SetProperty(ref _thongtinGS1, value);
        }

        private MThongTinNhaUngDung _thongTinNhaUngDung;
        public MThongTinNhaUngDung ThongTinNhaUngDung
        {
            get => _thongTinNhaUngDung;
            set => SetProperty(ref _thongTinNhaUngDung, value);
        }

        private MVeTrueData _thongTinTrueData;
        public MVeTrueData ThongTinTrueData
        {
            get => _thongTinTrueData;
            set => SetProperty(ref _thongTinTrueData, value);
        }

        private MVeBaoHiem _thongTinBaoHiem;
        public MVeBaoHiem ThongTinBaoHiem
        {
            get => _thongTinBaoHiem;
            set => SetProperty(ref _thongTinBaoHiem, value);
        }

        /// <summary>
        /// Rebuilt as a new empty collection before each load. The journey items are added one at a
        /// time on the main thread, so the bound list sees each addition.
        /// </summary>
        private ObservableCollection<MDanhSachHangTrinh> _scheduleItemsSource;
        public ObservableCollection<MDanhSachHangTrinh> ScheduleItemsSource
        {
            get => _scheduleItemsSource;
            set => SetProperty(ref _scheduleItemsSource, value);
        }

        /// <summary>
        /// Holds the related products. It is filled only when the response's ThongTinSanPham list
        /// is non-empty.
        /// </summary>
        private ObservableCollection<MSanPham> _productExtent;
        public ObservableCollection<MSanPham> ProductExtent
        {
            get => _productExtent;
            set => SetProperty(ref _productExtent, value);
        }

        private MThongTinSanPhamTruyXuat _thongTinSanPhamTruyXuat;
        public MThongTinSanPhamTruyXuat ThongTinSanPhamTruyXuat
        {
            get => _thongTinSanPhamTruyXuat;
            set => SetProperty(ref _thongTinSanPhamTruyXuat, value);
        }

        private MThongTinNhaMayCheBien _thongTinNhaMayCheBien;
        public MThongTinNhaMayCheBien ThongTinNhaMayCheBien
        {
            get => _thongTinNhaMayCheBien;
            set => SetProperty(ref _thongTinNhaMayCheBien, value);
        }

        /// <summary>
        /// The packaging rows are assigned here only after each row has been given its STT number.
        /// </summary>
        private List<MThongTinSanPhamDongGoi> _thongTinDongGoiSanPham;
        public List<MThongTinSanPhamDongGoi> ThongTinDongGoiSanPham
        {
            get => _thongTinDongGoiSanPham;
            set => SetProperty(ref _thongTinDongGoiSanPham, value);
        }

        /// <summary>
        /// For items with Type 2, the list carries the WebViewSource objects built during the load.
        /// </summary>
        private List<MThongTinHienThiThem> _thongTinHienThiThem;
        public List<MThongTinHienThiThem> ThongTinHienThiThem
        {
            get => _thongTinHienThiThem;
            set => SetProperty(ref _thongTinHienThiThem, value);
        }

        private bool _showSanPhamLienQuan;
        public bool ShowSanPhamLienQuan
        {
            get => _showSanPhamLienQuan;
            set => SetProperty(ref _showSanPhamLienQuan, value);
        }
        /// <summary>
        /// The initial status text, shown until the load replaces it. A successful load sets it to
        /// an empty string when IsDongGoi is true.
        /// </summary>
        private string _trangThai = "Đang lưu thông";
        public string TrangThai
        {
            get => _trangThai;
            set => SetProperty(ref _trangThai, value);
        }

        /// <summary>
        /// Reset to false before each load, then set from the response. When true, the status text
        /// is left empty.
        /// </summary>
        private bool _isDongGoi;
        public bool IsDongGoi
        {
            get => _isDongGoi;
            set => SetProperty(ref _isDongGoi, value);
        }


        private ICommand _closePageCommand;
        public ICommand ClosePageCommand
        {
            get => _closePageCommand;
            set => SetProperty(ref _closePageCommand, value);
        }
        private ICommand _gpsTappedCommand;
        public ICommand GPSTappedCommand
        {
            get => _gpsTappedCommand;
            set => SetProperty(ref _gpsTappedCommand, value);
        }
        private ICommand _tapJourneyCommand;
        public ICommand TapJourneyCommand
        {
            get => _tapJourneyCommand;
            set => SetProperty(ref _tapJourneyCommand, value);
        }
        private ICommand _tapMaterialCommand;
        public ICommand TapMaterialCommand
        {
            get => _tapMaterialCommand;
            set => SetProperty(ref _tapMaterialCommand, value);
        }
        private ICommand _tapChildProductCommand;
        public ICommand TapChildProductCommand
        {
            get => _tapChildProductCommand;
            set => SetProperty(ref _tapChildProductCommand, value);
        }
        private ICommand _tapImageCommand;
        public ICommand TapImageCommand
        {
            get => _tapImageCommand;
            set => SetProperty(ref _tapImageCommand, value);
        }

        /// <summary>
        /// The page is built before any data exists: RequestProductDetail only queues its work, so
        /// the constructor returns while the busy popup and request are still pending.
        /// </summary>
        public VMProductJourneyWithoutScan(string RFID)
        {
            StrStickID = RFID;
            // The commands with a type parameter expect the tapped item or string as the binding
            // CommandParameter.
            ClosePageCommand = new Command(ClosePageAction);
            GPSTappedCommand = new Command<MDanhSachHangTrinh>(GPSTappedAction);
            TapJourneyCommand = new Command<MDanhSachHangTrinh>(TapJourneyAction);
            TapMaterialCommand = new Command<string>(TapMaterialAction);
            TapChildProductCommand = new Command<string>(TapChildProductAction);
            TapImageCommand = new Command<string>(TapImageAction);
            RequestProductDetail();
        }

        /// <summary>
        /// Clears any popups that are still open (map, image preview or busy), notifies listeners,
        /// and then leaves the page. The calls that return tasks are not awaited, so the modal pop
        /// starts without waiting for the popups to close.
        /// </summary>
        private void ClosePageAction()
        {
            // PopAllAsync runs only when the popup stack holds at least one page.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
            }
            OnClosePageEvent?.Invoke(this, EventArgs.Empty);
            
            // This pops the topmost modal page. Each material or child tap pushes another modal
            // page, so each close goes back exactly one level.
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
        /// <summary>
        /// Opens a map popup for one journey step, using its Lat, Lng, TenTruePoint and
        /// ThoiGianGhiDuLieu. A null parameter does nothing.
        /// </summary>
        private void GPSTappedAction(MDanhSachHangTrinh Journey)
        {
            // The empty catch discards any exception thrown while building or pushing the popup,
            // so a tap on bad data has no visible effect.
            try
            {
                if (Journey != null)
                {
                    PopupNavigation.Instance.PushAsync(new MapPopupPage(Journey.Lat, Journey.Lng, Journey.TenTruePoint, Journey.ThoiGianGhiDuLieu));
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Flips the IsExpanded flag of the tapped step, and the bound view shows or hides that
        /// step's details.
        /// </summary>
        private void TapJourneyAction(MDanhSachHangTrinh Journey)
        {
            Journey.IsExpanded = !Journey.IsExpanded;
        }

        /// <summary>
        /// Opens a new modal page of the same kind for a material tag. That page builds its own
        /// view model and request, so journeys can be followed down through materials level by
        /// level.
        /// </summary>
        private void TapMaterialAction(string RFID)
        {
            JourneyWithoutScanPage pageWithoutScan = new JourneyWithoutScanPage(RFID);
            Application.Current.MainPage.Navigation.PushModalAsync(pageWithoutScan);
        }

        /// <summary>
        /// Does the same as TapMaterialAction, but the tag comes from a related product in
        /// ProductExtent.
        /// </summary>
        private void TapChildProductAction(string RFID)
        {
            JourneyWithoutScanPage pageWithoutScan = new JourneyWithoutScanPage(RFID);
            Application.Current.MainPage.Navigation.PushModalAsync(pageWithoutScan);
        }

        /// <summary>
        /// Shows the tapped image in a preview popup through the PushOneRgPopup extension.
        /// </summary>
        private async void TapImageAction(string imageSource)
        {
            await new ImagePreviewPopupPage(imageSource).PushOneRgPopup();
        }

        /// <summary>
        /// The busy popup is pushed on the main thread, the request runs on a worker task, and all
        /// the journey-list and detail updates are sent back to the main thread. Each path shown
        /// that gets a response removes the busy popup, either in the finally block or in a failure
        /// branch.
        /// </summary>
        private  void RequestProductDetail()
        {
            // Created once up front, so that the same instance can later be removed from whichever
            // branch finishes the load.
            var busyPopup = new BusyPopupPage();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.Instance.PushAsync(busyPopup);
                // Awaiting the push first means the busy popup is on the stack before the request
                // starts. This lets every later removal find it.
                await Task.Run(() =>
                {
                
                    // When request is null, nothing further happens in this method.
                    if (request != null)
                    {
                        MProductJourney_RS returnWhat = new MProductJourney_RS();
                        // The call passes returnWhat by ref, so it holds the parsed response. The
                        // && means isSuccess is only checked when the call returns true; either
                        // failing leads to the alert branch.
                        if (request.RequestHanhTrinh<MProductJourney_RS, MProductJourney_RQ>(ref returnWhat, "/api/SelneBex/GetThongTinHanhTrinh", new MProductJourney_RQ { Rfid = StrStickID }) && returnWhat.isSuccess)
                        {

                            // A successful response with a null or empty Data list goes to the
                            // not-found alert. Only the first element of Data is ever used.
                            if (returnWhat.Data?.Count > 0)
                            {
                                // These reset the previous values to fresh empty objects, still on
                                // the worker thread, before the main-thread block fills them.
                                ScheduleItemsSource = new ObservableCollection<MDanhSachHangTrinh>();
                                ProductExtent = new ObservableCollection<MSanPham>();
                                ThongTinNhaUngDung = new MThongTinNhaUngDung();
                                ThongTinNhaMayCheBien = new MThongTinNhaMayCheBien();
                                ThongTinSanPhamTruyXuat = new MThongTinSanPhamTruyXuat();
                                ThongtinGS1 = new MThongTinGS1();
                                ThongTinTrueData = new MVeTrueData();
                                ThongTinBaoHiem = new MVeBaoHiem();
                                ThongTinHienThiThem = new List<MThongTinHienThiThem>();
                                ThongTinDongGoiSanPham = new List<MThongTinSanPhamDongGoi>();
                                IsDongGoi = false;

                                // This is not awaited, so the worker task ends as soon as the
                                // update is queued, and the busy popup is removed by the finally
                                // block instead.
                                Device.InvokeOnMainThreadAsync(() =>
                                {
                                    // The finally block removes the busy popup even if building
                                    // the view data throws.
                                    try
                                    {
                                    //Hanh Trinh
                                    if (returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh.Count > 0)
                                    {
                                        // Only the first step whose Role is 25 receives the
                                        // material list. The flag stops any later step with Role
                                        // 25 from getting a copy.
                                        bool isMaterial = false;
                                        foreach (var item in returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh)
                                        {
                                            if (!isMaterial && item.Role == 25)
                                            {
                                                isMaterial = true;

                                                if (returnWhat.Data.FirstOrDefault().ThongTinNguyenLieu.Count > 0)
                                                {
                                                    // Each material gets one entry per RFID tag. For
                                                    // example, a material "X" with tags A and B gives "X
                                                    // 1" with RFID A and "X 2" with RFID B.
                                                    item.DanhSachNguyenLieu = new ObservableCollection<MThongTinNguyenLieuHanhTrinh>();
                                                    foreach (var nguyenlieu in returnWhat.Data.FirstOrDefault().ThongTinNguyenLieu)
                                                    {
                                                        // The counter is reset for each material, so
                                                        // numbering starts again at 1 for every material
                                                        // name.
                                                        int iterater = 1;
                                                        foreach (var tagRFID in nguyenlieu.DanhSachTagRFID)
                                                        {
                                                            item.DanhSachNguyenLieu.Add(new MThongTinNguyenLieuHanhTrinh
                                                            {
                                                                TenNguyenLieu = nguyenlieu.TenNguyenLieu + " " + iterater,
                                                                RFID = tagRFID,
                                                            });
                                                            iterater++;
                                                        }
                                                    }
                                                }
                                            }
                                            // Every step is added in response order, whether or
                                            // not it got materials. So the last item here matches
                                            // the last item in ThongTinHanhTrinh.
                                            ScheduleItemsSource.Add(item);
                                        }
                                    }

                                    //San Pham
                                    ShowSanPhamLienQuan = returnWhat.Data.FirstOrDefault().ThongTinSanPham.Count > 0 ? true : false;
                                    // Related products are copied into the collection already
                                    // bound to the view, not assigned as a new collection.
                                    if (ShowSanPhamLienQuan)
                                    {
                                        foreach (var item in returnWhat.Data.FirstOrDefault().ThongTinSanPham)
                                        {
                                            ProductExtent.Add(item);
                                        }
                                    }

                                    // These replace the empty placeholders with the response
                                    // objects, which may be null.
                                    ThongTinNhaUngDung = returnWhat.Data.FirstOrDefault().ThongTinNhaUngDung;
                                    ThongTinNhaMayCheBien = returnWhat.Data.FirstOrDefault().ThongTinNhaMayCheBien;
                                    ThongTinSanPhamTruyXuat = returnWhat.Data.FirstOrDefault().ThongTinSanPhamTruyXuat;
                                    ThongtinGS1 = returnWhat.Data.FirstOrDefault().ThongTinGS1;
                                    // The name and description come from the GS1 and trace objects
                                    // through null-conditional access, so a missing object leaves
                                    // the value null.
                                    ProductName = ThongtinGS1?.TenSanPham;
                                    ProductDescription = ThongTinSanPhamTruyXuat?.GioiThieuSanPham;
                                    ThongTinTrueData = returnWhat.Data.FirstOrDefault().ThongTinTrueData;
                                    ThongTinBaoHiem = returnWhat.Data.FirstOrDefault().ThongTinBaoHiem;
                                    // Items with Type 2 need their URLPath strings turned into web
                                    // view sources before the list is assigned. Other types are
                                    // passed through unchanged.
                                    foreach (var item in returnWhat.Data.FirstOrDefault().ThongTinHienThiThemView)
                                    {
                                        if (item.Type == 2)
                                        {
                                            item.URLPathViewSource = new List<WebViewSource>();
                                            for (int i = 0; i < item.URLPath.Count; i++)
                                            {
                                                // ContainHTML picks the source type. Strings that
                                                // contain HTML are rendered inline as
                                                // HtmlWebViewSource, and the rest load as
                                                // UrlWebViewSource addresses, keeping the same order
                                                // and count as URLPath.
                                                if (item.URLPath[i].ContainHTML())
                                                {
                                                    item.URLPathViewSource.Add(new HtmlWebViewSource { Html = item.URLPath[i] });
                                                }
                                                else
                                                {
                                                    item.URLPathViewSource.Add(new UrlWebViewSource { Url = item.URLPath[i] });
                                                }
                                            }
                                        }
                                    }
                                    // This is assigned after the loop, so the view gets items
                                    // whose sources are already built.
                                    ThongTinHienThiThem = returnWhat.Data.FirstOrDefault().ThongTinHienThiThemView;
                                    // When the packaging list is null or empty, the empty list set
                                    // before the main-thread block stays in place.
                                    if (returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham != null && returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham.Count > 0)
                                    {
                                        // Rows are numbered from 1 in response order. For example,
                                        // three rows get STT 1, 2 and 3.
                                        uint iterator = 1;
                                        foreach (var item in returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham)
                                        {
                                            item.STT = iterator;
                                            ++iterator;
                                        }
                                        ThongTinDongGoiSanPham = returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham;

                                    };
                                    IsDongGoi = returnWhat.Data.FirstOrDefault().IsDongGoi;
                                    // When IsDongGoi is true, the status text is cleared.
                                    if (IsDongGoi)
                                    {
                                        TrangThai = "";
                                    }
                                    else
                                    {
                                        // If the last journey step has isXuatBan set, the status
                                        // is the translated SoldMessage. Otherwise it is the
                                        // translated DidMessage, a space, and the lowercased title
                                        // of the last step. With no steps, that title part is
                                        // null, so only the message and a space remain.
                                        TrangThai = returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh.Count > 0 && returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh.LastOrDefault().isXuatBan ? App.translateMarkup.GetTranslate("SoldMessage") : App.translateMarkup.GetTranslate("DidMessage") + " " + ScheduleItemsSource.LastOrDefault()?.Title?.ToLower();
                                    }

                                    // This reveals the section that ShowVeChungToi controls, and
                                    // it is only reached after every assignment above has
                                    // succeeded.
                                    ShowVeChungToi = true;
                                    ColorTitle = Color.FromHex("#ed2226");
                                    }
                                    finally
                                    {
                                        // RemoveRgPopup is an extension that removes the busy
                                        // popup pushed at the start of this method.
                                        busyPopup.RemoveRgPopup();
                                    }
                                });
                            }
                            else
                            {
                                // Data was empty. This branch removes the busy popup, hides the
                                // ShowVeChungToi section and shows the not-found alert on the main
                                // thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    PopupNavigation.Instance.RemovePageAsync(busyPopup);
                                    ShowVeChungToi = false;
                                    ColorTitle = Color.FromHex("#ed2226");
                                    Application.Current.MainPage.DisplayAlert("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng");
                                });
                            }
                        }
                        else
                        {
                            // The request failed or isSuccess was false. The user sees the same
                            // cleanup and alert as when no data comes back.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                PopupNavigation.Instance.RemovePageAsync(busyPopup);
                                ShowVeChungToi = false;
                                ColorTitle = Color.FromHex("#ed2226");
                                Application.Current.MainPage.DisplayAlert("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng");
                            });
                        }
                    }
                });
            });
        }
    }
}
