/*
 * Models the product journey payload. MProductJourney collects the GS1, producer, material,
 * journey, factory, product and packaging sections, and its ThongTinHienThiThem setter rebuilds a
 * grouped ThongTinHienThiThemView each time a non-null list is assigned. MDanhSachHangTrinh is a
 * bindable journey step whose computed properties choose title text, colors and a timestamp from
 * which of its time fields are filled, its Role and isXuatBan. Its IsExpanded setter keeps
 * ArrowIcon and ArrowIconText in step. The other classes hold the nested sections as plain data.
 */
using Newtonsoft.Json;
using BeldaNex;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Models.ProductDataTracking;

namespace GalteVio.Models.ProductJourney
{
    public class MProductJourney
    {

        public MThongTinGS1 ThongTinGS1 { get; set; }

        public MThongTinNhaUngDung ThongTinNhaUngDung { get; set; }

        public List<MThongTinNguyenLieu> ThongTinNguyenLieu { get; set; }

        public List<MDanhSachHangTrinh> ThongTinHanhTrinh { get; set; }

        public MThongTinSanPhamTruyXuat ThongTinSanPhamTruyXuat { get; set; }

        public MThongTinNhaMayCheBien ThongTinNhaMayCheBien { get; set; }

        public List<MSanPham> ThongTinSanPham { get; set; }

        public MVeTrueData ThongTinTrueData { get; set; }

        public MVeBaoHiem ThongTinBaoHiem { get; set; }

        public List<MThongTinHienThiThem> ThongTinHienThiThem {
            // Stores the raw list, then rebuilds ThongTinHienThiThemView if the list is non-null.
            // Type 0 items pass through unchanged. Items of Type 1, 2 or 3 merge into the first
            // item of their type since the last Type 0 item, and that first item's URLPath
            // collects their Value strings. For example, types [1, 2, 1, 0, 1] give [1 with two
            // values, 2, 0, 1 with one value]. Assigning null keeps the previous view list.
            get => _thongTinHienThiThem; set { 
                _thongTinHienThiThem = value;
                if (value != null)
                {
                    // One open-group flag and one index per type. The flags start true, so the first
                    // item of each type opens a group, and each Type 0 item reopens grouping.
                    bool isPath_0_News = true;
                    bool isPath_3_News = true;
                    bool isPath_3_News_v2 = true;
                    int Path_0_Index = 0;
                    int Path_3_Index = 0;
                    int Path_3_Index_v2 = 0;
                    ThongTinHienThiThemView = new List<MThongTinHienThiThem>();
                    foreach (var item in value)
                    {
                        switch (item.Type)
                        {
                            // A Type 0 item is added as it is and reopens all three groups, so the
                            // next item of each type starts a new entry.
                            case 0:
                                ThongTinHienThiThemView.Add(item);
                                isPath_0_News = true;
                                isPath_3_News = true;
                                isPath_3_News_v2 = true;
                                break;
                            case 1:
                                if (isPath_0_News)
                                {
                                    var newItem = item;
                                    // The group head's URLPath is replaced with a fresh list that
                                    // starts with its own Value.
                                    newItem.URLPath = new List<string> { item.Value };
                                    ThongTinHienThiThemView.Add(newItem);
                                    // Records where the head of this group sits, so that later
                                    // Type 1 items append to its URLPath instead of being added as
                                    // new entries.
                                    Path_0_Index = this.ThongTinHienThiThemView.Count() - 1;
                                    isPath_0_News = false;
                                }
                                else
                                {
                                    this.ThongTinHienThiThemView[Path_0_Index].URLPath.Add(item.Value);
                                }
                                break;
                            case 2:
                                if (isPath_3_News)
                                {
                                    var newItem = item;
                                    newItem.URLPath = new List<string> { item.Value };
                                    ThongTinHienThiThemView.Add(newItem);
                                    Path_3_Index = this.ThongTinHienThiThemView.Count() - 1;
                                    isPath_3_News = false;
                                }
                                else
                                {
                                    this.ThongTinHienThiThemView[Path_3_Index].URLPath.Add(item.Value);
                                }
                                break;
                            case 3:
                                if (isPath_3_News_v2)
                                {
                                    var newItem = item;
                                    newItem.URLPath = new List<string> { item.Value };
                                    ThongTinHienThiThemView.Add(newItem);
                                    Path_3_Index_v2 = this.ThongTinHienThiThemView.Count() - 1;
                                    isPath_3_News_v2 = false;
                                }
                                else
                                {
                                    this.ThongTinHienThiThemView[Path_3_Index_v2].URLPath.Add(item.Value);
                                }
                                break;
                            // Items of any other Type are left out of the view list.
                            default:
                                break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Derived display list that the ThongTinHienThiThem setter replaces on every non-null
        /// assignment, so anything set here directly is overwritten then.
        /// </summary>
        public List<MThongTinHienThiThem> ThongTinHienThiThemView { get; set; }

        private List<MThongTinHienThiThem> _thongTinHienThiThem;

        public bool IsDongGoi { get; set; }

        public List<MThongTinSanPhamDongGoi> ThongTinDongGoiSanPham { get; set; }

    }

    /// <summary>
    /// GS1 identity of the product: its name, Gtin and Epc strings.
    /// </summary>
    public class MThongTinGS1
    {
        public string TenSanPham { get; set; }

        public string Gtin { get; set; }

        public string Epc { get; set; }
    }

    public class MThongTinNhaUngDung
    {
        public string TenNhaUngDung { get; set; }

        public string DaiDienPhapLuat { get; set; }

        public string DiaChi { get; set; }

        public string Email { get; set; }

        public string SoDienThoai { get; set; }

        public string SoDienThoaiDiDong { get; set; }

        public string SoTaiKhoan { get; set; }

        public string TenNganHang { get; set; }

        public string LinkWebsite { get; set; }

        public string Facebook { get; set; }

        public string Zalo { get; set; }

        public string NhaCungCapGiaiPhapTRUEDATA { get; set; }

        public string BaoHiem { get; set; }
        
        public string PathLogo { get; set; }
    }

    /// <summary>
    /// Groups a list of journey steps under one TruePoint GUID and identifier.
    /// </summary>
    public class MHanhTrinh
    {
        public string GuidTruePoint { get; set; }

        public string DinhDanhTruePoint { get; set; }

        public List<MDanhSachHangTrinh> DanhSachHanhTrinh { get; set; }
    }

    /// <summary>
    /// One bindable journey step. Only IsExpanded and ArrowIcon raise change notification; the
    /// other members are plain or computed values.
    /// </summary>
    public class MDanhSachHangTrinh : BindingExtent
    {
        public string GuidTruePoint { get; set; }

        public string TenTruePoint { get; set; }

        public string DinhDanhTruePoint { get; set; }

        public int Role { get; set; }

        public string TenDonVi { get; set; }

        public string DiaChi { get; set; }

        public string SoDienThoai { get; set; }

        public string Email { get; set; }

        public string TenSanPham { get; set; }

        public string ThoiGianNhapKho { get; set; }

        public string ThoiGianXuatKho { get; set; }

        public double Lng { get; set; }
        public double Lat { get; set; }

        public bool IsKichHoatBaoHiem { get; set; }

        public string ThoiGianKichHoatBaoHiem { get; set; }

        public bool isXuatBan { get; set; }

        public string ThoiGianXuatBan { get; set; }

        public string GuidTruePointXuatKho { get; set; }

        public string DinhDanhTruePointXuatKho { get; set; }

        public string TenTruePointXuatKho { get; set; }

        public List<MAdditionalInformationForRequest> DanhSachThongTinBoSung { get; set; }

        /// <summary>
        /// Defaults to true when no value is assigned.
        /// </summary>
        public bool IsEnd { get; set; } = true;

        public ObservableCollection<MThongTinNguyenLieuHanhTrinh> DanhSachNguyenLieu { get; set; }

        /// <summary>
        /// False for a null list as well as an empty one, as is HasThongTinBoSung below.
        /// </summary>
        public bool HasNguyenLieu => DanhSachNguyenLieu != null && DanhSachNguyenLieu.Count > 0;

        public bool HasThongTinBoSung => DanhSachThongTinBoSung != null && DanhSachThongTinBoSung.Count > 0;

        /// <summary>
        /// True only when both the import time and the export time are null or empty.
        /// IsThoiGianNhap is its negation, so it is also true when only ThoiGianXuatKho is set.
        /// </summary>
        public bool IsBaoHiem => string.IsNullOrEmpty(ThoiGianNhapKho) && string.IsNullOrEmpty(ThoiGianXuatKho);

        public bool IsThoiGianNhap => !IsBaoHiem;

        /// <summary>
        /// The branches are checked in this order. With both times empty the result is #D5D4F4.
        /// With an import time set it is #FCF5F0, or #D2F5D8 when Role is 25. With only an export
        /// time it is #EFF9F9, or #D5D4F4 when isXuatBan is true. For example, an import time with
        /// Role 25 gives #D2F5D8.
        /// </summary>
        public string BackgroudTitle =>
             string.IsNullOrEmpty(ThoiGianNhapKho) && string.IsNullOrEmpty(ThoiGianXuatKho) ? "#D5D4F4" : (!string.IsNullOrEmpty(ThoiGianNhapKho) ? (Role != 25 ? "#FCF5F0" : "#D2F5D8") : (!isXuatBan ? "#EFF9F9" : "#D5D4F4"));

        /// <summary>
        /// Uses the same branches as BackgroudTitle with matching text colors. For example, only an
        /// export time and isXuatBan false gives #01A8A9.
        /// </summary>
        public string TextColorTitle =>
              string.IsNullOrEmpty(ThoiGianNhapKho) && string.IsNullOrEmpty(ThoiGianXuatKho) ? "#5856D6" : (!string.IsNullOrEmpty(ThoiGianNhapKho) ? (Role != 25 ? "#DA6318" : "#27AE60") : (!isXuatBan ? "#01A8A9" : "#5856D6"));

        /// <summary>
        /// Returns the first non-empty value among the import time, the export time and the
        /// insurance activation time, and falls back to ThoiGianXuatBan, which may itself be null
        /// or empty.
        /// </summary>
        public string ThoiGianGhiDuLieu { get { 
                return 
                !string.IsNullOrEmpty(ThoiGianNhapKho) ? ThoiGianNhapKho : 
                (!string.IsNullOrEmpty(ThoiGianXuatKho) ? ThoiGianXuatKho : 
                (!string.IsNullOrEmpty(ThoiGianKichHoatBaoHiem) ? ThoiGianKichHoatBaoHiem : ThoiGianXuatBan));
            } }

        /// <summary>
        /// Picks a translation key by IsKichHoatBaoHiem and resolves it through App.translateMarkup
        /// on every read.
        /// </summary>
        public string TextLuuThong => IsKichHoatBaoHiem ? App.translateMarkup.GetTranslate("ProductHasInsuranceJourney") : App.translateMarkup.GetTranslate("ProductHasNotInsuranceJourney");

        /// <summary>
        /// Black when insurance is activated and red otherwise.
        /// </summary>
        public Color ColorLuuThong => IsKichHoatBaoHiem ? Color.Black : Color.Red;

        /// <summary>
        /// Follows the branch order of BackgroudTitle. ActivateInsuranceJourney applies when both
        /// times are empty. With an import time the key is ImportJourney, or PackageFeature when
        /// Role is 25. With only an export time it is ExportWarehouseFeature, or
        /// ExportForSellJourney when isXuatBan is true.
        /// </summary>
        public string Title => IsBaoHiem ? App.translateMarkup.GetTranslate("ActivateInsuranceJourney") : (!string.IsNullOrEmpty(ThoiGianNhapKho) ? (Role != 25 ? App.translateMarkup.GetTranslate("ImportJourney")  : App.translateMarkup.GetTranslate("PackageFeature")) : (!isXuatBan ? App.translateMarkup.GetTranslate("ExportWarehouseFeature") : App.translateMarkup.GetTranslate("ExportForSellJourney")));

        /// <summary>
        /// True only for a non-empty string, as are the two flags that follow.
        /// </summary>
        public bool IsDiaChi => !string.IsNullOrEmpty(DiaChi);

        public bool IsSoDienThoai => !string.IsNullOrEmpty(SoDienThoai);

        public bool IsTenTenTruePointXuatKho => !string.IsNullOrEmpty(TenTruePointXuatKho);

        /// <summary>
        /// Cho biết mặt hàng có đang được mở rộng hay không
        /// </summary>
        private bool _isExpanded;
        /// <summary>
        /// Cho biết mặt hàng có đang được mở rộng hay không
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Stores the flag first and then swaps the arrow: up when expanded and down when
                // folded. ArrowIcon's setter then raises ArrowIconText.
                SetProperty(ref _isExpanded, value);
                if (value)
                    ArrowIcon = FontAwesomeIcon.EnumIcon.ChevronDoubleUp;
                else
                    ArrowIcon = FontAwesomeIcon.EnumIcon.ChevronDoubleDown;
            }
        }

        /// <summary>
        /// Icon hiển thị trạng thái mặt hàng.
        /// </summary>
        private FontAwesomeIcon.EnumIcon _arrowIcon = FontAwesomeIcon.EnumIcon.ChevronDoubleDown;
        /// <summary>
        /// Icon hiển thị trạng thái mặt hàng.
        /// </summary>
        public FontAwesomeIcon.EnumIcon ArrowIcon
        {
            get => _arrowIcon;
            set
            {
                SetProperty(ref _arrowIcon, value);
                // ArrowIconText is computed from ArrowIcon and has no setter, so it needs its own
                // notification after every icon change.
                OnPropertyChanged(nameof(ArrowIconText));
            }
        }

        /// <summary>
        /// Fontawesome icon hiển thị trạng thái mặt hàng.
        /// </summary> 
        public string ArrowIconText => ArrowIcon.GetDescription();
    }

    /// <summary>
    /// One material with its GUID, name and all of its RFID tags.
    /// </summary>
    public class MThongTinNguyenLieu
    {
        public string GuidNguyenLieu { get; set; }

        public string TenNguyenLieu { get; set; }

        public List<string> DanhSachTagRFID { get; set; }

    }

    /// <summary>
    /// One material as shown on a journey step, with a single RFID.
    /// </summary>
    public class MThongTinNguyenLieuHanhTrinh
    {
        public string TenNguyenLieu { get; set; }

        public string RFID { get; set; }
    }

    /// <summary>
    /// One packaged product row; STT is unsigned, so it cannot be negative.
    /// </summary>
    public class MThongTinSanPhamDongGoi
    {
        public uint STT { get; set; }

        public string RFID { get; set; }

        public string TenSanPham { get; set; }
    }

    public class MThongTinSanPhamTruyXuat
    {
        public string GioiThieuCongTy { get; set; }

        public string GioiThieuSanPham { get; set; }

        public string NoiVeVungNguyenLieu { get; set; }

        public List<string> ListHinhAnh { get; set; }

        public List<string> ListDoanPhim { get; set; }

        public string ThongTinLo { get; set; }

        public string HanSuDung { get; set; }
    }

    public class MThongTinNhaMayCheBien
    {
        public string TenNhaMay { get; set; }
        public string DaiDienPhapLuat { get; set; }

        public string CodeXuatKhau { get; set; }

        public string DiaChi { get; set; }

        public string Email { get; set; }

        public string SoDienThoai { get; set; }

        public string SoDienThoaiDiDong { get; set; }

        public string LinkWebsite { get; set; }

        public List<string> DanhSachChungNhan { get; set; }

    }
}
