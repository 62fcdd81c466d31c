/*
 * Loads a scanned tag's traceability data and exposes it to a bound view through properties that
 * raise change notifications via SetProperty. RequestProductDetailString is the entry point. It
 * shows a busy popup, runs the journey request on a worker task, resets every display property,
 * and then fills them on the main thread from the first item of the response data. Each failure
 * path removes the busy popup and shows the same alert instead. Commands created in the
 * constructor handle taps: expanding a journey step, opening map or image popups, and pushing a
 * new journey page for a material or child product tag. StopShowingAction unsubscribes from a
 * messaging key, raises StopShowing, and closes either all popups or the top modal page.
 */
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models.ProductJourney;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.Journey;
using GalteVio.Views.PopupView;
using GalteVio.Views.PopupView.Image;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace GalteVio.ViewModels.Journey
{
    /// <summary>
    /// Nearly every property writes through SetProperty from the BindingExtent base, so bindings
    /// refresh only when a property is reassigned, not when an object it holds changes internally.
    /// </summary>
    public class VMScanProductJourney : BindingExtent
    {
        /// <summary>
        /// Stays false from construction until a load succeeds; only the success path sets it,
        /// together with _showVeChungToi, to true.
        /// </summary>
        private bool _showResult;
        private bool _showVeChungToi;
        private MThongTinGS1 _thongtinGS1;
        private MThongTinNhaUngDung _thongTinNhaUngDung;
        private MVeTrueData _thongTinTrueData;
        private MVeBaoHiem _thongTinBaoHiem;
        private ObservableCollection<MDanhSachHangTrinh> _scheduleItemsSource;
        private ObservableCollection<MSanPham> _productExtent;
        private MThongTinSanPhamTruyXuat _thongTinSanPhamTruyXuat;
        private MThongTinNhaMayCheBien _thongTinNhaMayCheBien;
        private List<MThongTinHienThiThem> _thongTinHienThiThem;
        private List<MThongTinSanPhamDongGoi> _thongTinDongGoiSanPham;
        private string _productName = "";
        private string _productDescription = "";
        private Color _colorTitle = Color.Black;
        private bool _showSanPhamLienQuan;
        /// <summary>
        /// This starting text is shown until a successful load replaces it, either with an empty
        /// string for packaged items or with a translated status message.
        /// </summary>
        private string _trangThai = "Đang lưu thông";
        private bool _isDongGoi;

        public bool ShowResult
        {
            get { return _showResult; }
            set { SetProperty(ref _showResult, value); }
        }

        public bool ShowVeChungToi
        {
            get { return _showVeChungToi; }
            set { SetProperty(ref _showVeChungToi, value); }
        }

        public string ProductName
        {
            get { return _productName; }
            set { SetProperty(ref _productName, value); }
        }

        public string ProductDescription
        {
            get { return _productDescription; }
            set { SetProperty(ref _productDescription, value); }
        }

        public Color ColorTitle
        {
            get { return _colorTitle; }
            set { SetProperty(ref _colorTitle, value); }
        }

        public MThongTinGS1 ThongtinGS1
        {
            get { return _thongtinGS1; }
            set { SetProperty(ref _thongtinGS1, value); }
        }

        public MThongTinNhaUngDung ThongTinNhaUngDung
        {
            get { return _thongTinNhaUngDung; }
            set { SetProperty(ref _thongTinNhaUngDung, value); }
        }

        public MVeTrueData ThongTinTrueData
        {
            get { return _thongTinTrueData; }
            set { SetProperty(ref _thongTinTrueData, value); }
        }

        public MVeBaoHiem ThongTinBaoHiem
        {
            get { return _thongTinBaoHiem; }
            set { SetProperty(ref _thongTinBaoHiem, value); }
        }

        /// <summary>
        /// Replaced with a fresh collection at the start of each successful load and then filled
        /// one step at a time, so the bound list receives each Add as a collection change.
        /// </summary>
        public ObservableCollection<MDanhSachHangTrinh> ScheduleItemsSource
        {
            get { return _scheduleItemsSource; }
            set { SetProperty(ref _scheduleItemsSource, value); }
        }

        public ObservableCollection<MSanPham> ProductExtent
        {
            get { return _productExtent; }
            set { SetProperty(ref _productExtent, value); }
        }

        public MThongTinSanPhamTruyXuat ThongTinSanPhamTruyXuat
        {
            get { return _thongTinSanPhamTruyXuat; }
            set { SetProperty(ref _thongTinSanPhamTruyXuat, value); }
        }

        public MThongTinNhaMayCheBien ThongTinNhaMayCheBien
        {
            get { return _thongTinNhaMayCheBien; }
            set { SetProperty(ref _thongTinNhaMayCheBien, value); }
        }

        /// <summary>
        /// A plain List, so the view sees new content only when the property is reassigned; the
        /// load prepares the items' web sources before assigning.
        /// </summary>
        public List<MThongTinHienThiThem> ThongTinHienThiThem
        {
            get { return _thongTinHienThiThem; }
            set { SetProperty(ref _thongTinHienThiThem, value); }
        }

        /// <summary>
        /// Replaced only when the response has a non-empty packaging list; otherwise it keeps the
        /// empty list created at the start of the load.
        /// </summary>
        public List<MThongTinSanPhamDongGoi> ThongTinDongGoiSanPham
        {
            get { return _thongTinDongGoiSanPham; }
            set { SetProperty(ref _thongTinDongGoiSanPham, value); }
        }

        public bool ShowSanPhamLienQuan
        {
            get { return _showSanPhamLienQuan; }
            set { SetProperty(ref _showSanPhamLienQuan, value); }
        }

        public string TrangThai
        {
            get { return _trangThai; }
            set { SetProperty(ref _trangThai, value); }
        }
        public bool IsDongGoi
        {
            get { return _isDongGoi; }
            set { SetProperty(ref _isDongGoi, value); }
        }

        /// <summary>
        /// The generic Command&lt;T&gt; instances receive the CommandParameter supplied by the
        /// view's binding, for example a journey step or an RFID string.
        /// </summary>
        public VMScanProductJourney()
        {
            ShowResult = false;
            StopShowingCommand = new Command(StopShowingAction);
            GPSTappedCommand = new Command<MDanhSachHangTrinh>(GPSTappedAction);
            TapJourneyCommand = new Command<MDanhSachHangTrinh>(TapJourneyAction);
            TapMaterialCommand = new Command<string>(TapMaterialAction);
            TapChildProductCommand = new Command<string>(TapChildProductAction);
            TapImageCommand = new Command<string>(TapImageAction);
        }




        #region Event handlers

        /// <summary>
        /// Raised by StopShowingAction before any popup or modal page is closed, so handlers run
        /// while this page is still on screen.
        /// </summary>
        public event EventHandler StopShowing;

        #endregion
        #region Commands

        private ICommand _stopShowingCommand;

        public ICommand StopShowingCommand
        {
            get { return _stopShowingCommand; }
            set { SetProperty(ref _stopShowingCommand, value); }
        }

        private ICommand _gpsTappedCommand;

        public ICommand GPSTappedCommand
        {
            get { return _gpsTappedCommand; }
            set { SetProperty(ref _gpsTappedCommand, value); }
        }

        private ICommand _tapJourneyCommand;

        public ICommand TapJourneyCommand
        {
            get { return _tapJourneyCommand; }
            set
            {
                SetProperty(ref _tapJourneyCommand, value);
            }
        }


        private ICommand _tapMaterialCommand;
        private ICommand _tapChildProductCommand;
        private ICommand _tapImageCommand;

        public ICommand TapMaterialCommand
        {
            get { return _tapMaterialCommand; }
            set { SetProperty(ref _tapMaterialCommand, value); }
        }

        public ICommand TapChildProductCommand
        {
            get { return _tapChildProductCommand; }
            set { SetProperty(ref _tapChildProductCommand, value); }
        }

        public ICommand TapImageCommand
        {
            get { return _tapImageCommand; }
            set { SetProperty(ref _tapImageCommand, value); }
        }


        #endregion
        #region Methods
        /// <summary>
        /// The unsubscribe comes first, so no further byte[] messages under that key reach this
        /// instance once closing starts. If any Rg popups are open, they are all popped and the
        /// modal stack is left alone; only when no popup is open is the top modal page popped.
        /// </summary>
        private void StopShowingAction()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.TruyVetSanPham.GetDescription());
            StopShowing?.Invoke(this, EventArgs.Empty);

            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
            }
            else
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// A null step is ignored. Otherwise the step's coordinates, point name and recorded time
        /// are passed to a map popup, and any exception thrown while building or pushing it is
        /// caught here.
        /// </summary>
        private void GPSTappedAction(MDanhSachHangTrinh Journey)
        {
            try
            {
                if(Journey!=null)
                    PopupNavigation.Instance.PushAsync(new MapPopupPage(Journey.Lat, Journey.Lng, Journey.TenTruePoint, Journey.ThoiGianGhiDuLieu));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Flips the tapped step's IsExpanded, so repeated taps alternate between expanded and
        /// collapsed.
        /// </summary>
        private void TapJourneyAction(MDanhSachHangTrinh Journey)
        {
            Journey.IsExpanded = !Journey.IsExpanded;
        }

        /// <summary>
        /// Opens a new modal journey page for the tapped material's RFID, which is the value set in
        /// the material list built during loading; the ClosePageEvent handler does nothing.
        /// </summary>
        private void TapMaterialAction(string RFID)
        {
            var journeyWithoutScan = new JourneyWithoutScanPage(RFID);
            journeyWithoutScan.ClosePageEvent += (s, e) =>
             {

             };
            Application.Current.MainPage.Navigation.PushModalAsync(journeyWithoutScan);
        }

        /// <summary>
        /// Same navigation as a material tap, but with no ClosePageEvent subscription.
        /// </summary>
        private void TapChildProductAction(string RFID)
        {
            var journeyWithoutScan = new JourneyWithoutScanPage(RFID);
            Application.Current.MainPage.Navigation.PushModalAsync(journeyWithoutScan);
        }

        /// <summary>
        /// Awaits the PushOneRgPopup extension to show the tapped image's source in a preview
        /// popup.
        /// </summary>
        private async void TapImageAction(string imageSource)
        {
            await new ImagePreviewPopupPage(imageSource).PushOneRgPopup();
        }


        /// <summary>
        /// The busy popup is pushed on the main thread and then awaited before the request starts,
        /// so it is already on the stack when any branch removes it. The request runs in Task.Run,
        /// and every result is marshalled back to the main thread for UI work.
        /// </summary>
        public void RequestProductDetailString(string stickID)
        {
            // Created outside the lambdas so that every branch removes this same instance.
            BusyPopupPage busyPopup = new BusyPopupPage();

            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.Instance.PushAsync(busyPopup);

                await Task.Run(() =>
                {
                    // With no request object, nothing is sent and the code goes straight to the
                    // not-found alert at the end.
                    if (request != null)
                    {
                        MProductJourney_RS returnWhat = new MProductJourney_RS();
                        // RequestHanhTrinh returns false when the call itself fails and fills
                        // returnWhat through the ref parameter, posting the scanned stickID as
                        // Rfid. A false return, isSuccess not true, or empty Data all end in the
                        // same alert.
                        if (request.RequestHanhTrinh<MProductJourney_RS, MProductJourney_RQ>(ref returnWhat, "/api/TrueData/GetThongTinHanhTrinh", new MProductJourney_RQ() { Rfid = stickID }))
                        {
                            if (returnWhat.isSuccess == true)
                            {
                                // Data?.Count is null when Data is null, and null > 0 is false, so
                                // a null list and an empty list both take the not-found branch.
                                if (returnWhat.Data?.Count > 0)
                                {
                                    // Reset before filling so a previous scan's data is not shown
                                    // alongside the new one; these assignments run on the worker
                                    // thread, before the main-thread block below.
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
                                    //Hành trình sản phẩm
                                    Device.InvokeOnMainThreadAsync(() =>
                                    {
                                        ColorTitle = Color.FromHex("#ed2226");

                                        // Journey steps are added only when the first data item
                                        // has a non-empty ThongTinHanhTrinh; otherwise
                                        // ScheduleItemsSource stays empty.
                                        if (returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh?.Count > 0)
                                        {
                                            // Only the first step whose Role equals 25 gets the
                                            // material list; later steps with that Role are added
                                            // unchanged.
                                            bool isHandleMaterial = false;
                                            foreach (MDanhSachHangTrinh mDanhSachHangTrinh in returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh)
                                            {
                                                if(isHandleMaterial == false)
                                                {
                                                    if (mDanhSachHangTrinh.Role == 25)
                                                    {
                                                        isHandleMaterial = true;
                                                        if (returnWhat.Data.FirstOrDefault().ThongTinNguyenLieu?.Count > 0)
                                                        {
                                                            // A fresh collection is assigned, so any materials
                                                            // the server already put on this step are replaced.
                                                            mDanhSachHangTrinh.DanhSachNguyenLieu = new ObservableCollection<MThongTinNguyenLieuHanhTrinh>();
                                                            foreach (MThongTinNguyenLieu mThongTinNguyenLieu in returnWhat.Data.FirstOrDefault().ThongTinNguyenLieu)
                                                            {
                                                                // The counter restarts for each material. Material X
                                                                // with three tags yields X 1, X 2 and X 3, then
                                                                // material Y with two tags yields Y 1 and Y 2, each
                                                                // paired with its own RFID.
                                                                var stt = 1;
                                                                foreach (string tagRFID in mThongTinNguyenLieu.DanhSachTagRFID)
                                                                {
                                                                    mDanhSachHangTrinh.DanhSachNguyenLieu.Add(new MThongTinNguyenLieuHanhTrinh()
                                                                    {
                                                                        TenNguyenLieu = mThongTinNguyenLieu.TenNguyenLieu + " " + stt,
                                                                        RFID = tagRFID
                                                                    });

                                                                    stt++;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // Every step, whether or not it received materials,
                                                // is appended in server order, so
                                                // ScheduleItemsSource ends up holding exactly the
                                                // items of ThongTinHanhTrinh.
                                                ScheduleItemsSource.Add(mDanhSachHangTrinh);
                                            }
                                        }
                                        


                                        //Sản phẩm liên quan
                                        ShowSanPhamLienQuan = returnWhat.Data.FirstOrDefault().ThongTinSanPham?.Count > 0;
                                        // ShowSanPhamLienQuan was just computed with null
                                        // propagation, so a missing related-product list gives
                                        // false and the collection stays empty.
                                        if (ShowSanPhamLienQuan == true)
                                        {
                                            foreach (var mSanPham in returnWhat.Data.FirstOrDefault().ThongTinSanPham)
                                            {
                                                ProductExtent.Add(mSanPham);
                                            }
                                        }


                                        // These assignments replace the empty placeholders created
                                        // above with the response objects, which can be null.
                                        ThongTinNhaUngDung = returnWhat.Data.FirstOrDefault().ThongTinNhaUngDung;

                                        ThongTinNhaMayCheBien = returnWhat.Data.FirstOrDefault().ThongTinNhaMayCheBien;

                                        ThongTinSanPhamTruyXuat = returnWhat.Data.FirstOrDefault().ThongTinSanPhamTruyXuat;

                                        ThongtinGS1 = returnWhat.Data.FirstOrDefault().ThongTinGS1;
                                        // ProductName and ProductDescription become null when the
                                        // corresponding section is missing from the response.
                                        ProductName = ThongtinGS1?.TenSanPham;
                                        ProductDescription = ThongTinSanPhamTruyXuat?.GioiThieuSanPham;

                                        ThongTinTrueData = returnWhat.Data.FirstOrDefault().ThongTinTrueData;

                                        ThongTinBaoHiem = returnWhat.Data.FirstOrDefault().ThongTinBaoHiem;


                                        // The null-coalescing fallback makes the loop run zero
                                        // times when the response has no extra-display list.
                                        foreach (MThongTinHienThiThem mThongTinHienThiThem in returnWhat.Data.FirstOrDefault().ThongTinHienThiThemView ?? Enumerable.Empty<MThongTinHienThiThem>())
                                        {
                                            // Only items whose Type equals 2 get a
                                            // URLPathViewSource list, built in the same order as
                                            // URLPath; other items keep whatever that property
                                            // already held.
                                            if (mThongTinHienThiThem.Type == 2)
                                            {
                                                mThongTinHienThiThem.URLPathViewSource = new List<WebViewSource>();
                                                for (int i = 0; i < mThongTinHienThiThem.URLPath.Count; i++)
                                                {
                                                    // The ContainHTML extension decides the source type:
                                                    // flagged strings become HtmlWebViewSource content
                                                    // rendered inline, and all others become
                                                    // UrlWebViewSource addresses.
                                                    if (mThongTinHienThiThem.URLPath[i].ContainHTML() == true)
                                                    {
                                                        mThongTinHienThiThem.URLPathViewSource.Add(new HtmlWebViewSource
                                                        {
                                                            Html = mThongTinHienThiThem.URLPath[i]
                                                        });
                                                    }
                                                    else
                                                    {
                                                        mThongTinHienThiThem.URLPathViewSource.Add(new UrlWebViewSource
                                                        {
                                                            Url = mThongTinHienThiThem.URLPath[i]
                                                        });
                                                    }
                                                }
                                            }
                                        }
                                        // Assigned after the loop so that bound views receive
                                        // items whose web sources are already built; the value is
                                        // null when the response has no such list.
                                        ThongTinHienThiThem = returnWhat.Data.FirstOrDefault().ThongTinHienThiThemView;

                                        // The packaging list is checked for null here, like the
                                        // other lists read from the same data item.
                                        if (returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham != null && returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham.Count > 0)
                                        {
                                            // Numbers are assigned from 1 in list order, so three
                                            // packages get STT values 1, 2 and 3.
                                            uint stt = 1;
                                            foreach (var item in returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham)
                                            {
                                                item.STT = stt;
                                                stt++;
                                            }
                                            ThongTinDongGoiSanPham = returnWhat.Data.FirstOrDefault().ThongTinDongGoiSanPham;
                                        }

                                        IsDongGoi = returnWhat.Data.FirstOrDefault().IsDongGoi;
                                        // A packaged item shows an empty status; the other items
                                        // get a status derived from the journey.
                                        if (IsDongGoi == true)
                                        {
                                            TrangThai = "";
                                        }
                                        else
                                        {
                                            // Shows SoldMessage only when steps exist and the last
                                            // step's isXuatBan is not false. Otherwise it shows
                                            // DidMessage, a space and the lowercased title of the
                                            // last added step: a last step titled Packing with
                                            // isXuatBan false gives DidMessage followed by "
                                            // packing". With no steps, the title is null and the
                                            // text is DidMessage followed by a trailing space.
                                            TrangThai = ((returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh?.Count ?? 0) <= 0 || returnWhat.Data.FirstOrDefault().ThongTinHanhTrinh.LastOrDefault().isXuatBan == false) ? (App.translateMarkup.GetTranslate("DidMessage") + " " + ScheduleItemsSource.LastOrDefault()?.Title?.ToLower()) : App.translateMarkup.GetTranslate("SoldMessage");
                                        }

                                        // These are the only places where the result panels become
                                        // visible, and that happens only after every property
                                        // above is filled.
                                        ShowResult = true;
                                        ShowVeChungToi = true;

                                        // The busy popup is removed last, through the
                                        // RemoveRgPopup extension, once the view already has the
                                        // new data.
                                        busyPopup.RemoveRgPopup();

                                    });
                                }
                                else
                                {
                                    // Covers a successful response whose Data is null or empty.
                                    // The busy popup is removed first, then the alert is shown
                                    // with a callback that does nothing on close.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        PopupNavigation.Instance.RemovePageAsync(busyPopup);
                                        ColorTitle = Color.FromHex("#ed2226");
                                        Application.Current.MainPage.AlertMessage("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng", () =>
                                        {
                                        });
                                    });
                                }
                            }
                            else
                            {
                                // Covers a response that arrived but whose isSuccess is not true,
                                // using the same removal and alert as the other failure branches.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    PopupNavigation.Instance.RemovePageAsync(busyPopup);
                                    ColorTitle = Color.FromHex("#ed2226");
                                    Application.Current.MainPage.AlertMessage("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng", () =>
                                    {
                                    });
                                });

                            }

                        }
                        else
                        {
                            // Covers RequestHanhTrinh returning false, meaning the call itself did
                            // not complete.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                PopupNavigation.Instance.RemovePageAsync(busyPopup);
                                ColorTitle = Color.FromHex("#ed2226");
                                Application.Current.MainPage.AlertMessage("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng", () =>
                                {
                                });
                            });

                        }
                    }
                    else
                    {

                        // Covers a null request object. No request is sent, and the user sees the
                        // same not-found alert as the other failure paths.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PopupNavigation.Instance.RemovePageAsync(busyPopup);
                            ColorTitle = Color.FromHex("#ed2226");
                            Application.Current.MainPage.AlertMessage("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng", () =>
                            {
                            });
                        });

                    }
                });
            });
        }

        #endregion
    }
}
