/*
 * MHanhTrinhSanPham is one record whose read-only properties turn its raw fields into display
 * values. Title, BackgroudTitle, TextColorTitle and ThoiGianGhiDuLieu all branch on whether
 * ThoiGianNhapKho is null or empty, while TextLuuThong and ColorLuuThong branch on
 * IsKichHoatLuuThong. The remaining classes nest these records, MSanPhamLienQuan rows and an
 * MVeChungToi into the list carried by MLayHanhTrinhSanPham_RP.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace GalteVio.Models.Demo
{
    public class MHanhTrinhSanPham
    {
        public int EnumChucNang { get; set; }
        public string TenSanPham { get; set; }
        public string TenDonVi { get; set; }
        public string SoDienThoai { get; set; }
        public string Email { get; set; }
        public string DiaChi { get; set; }
        public decimal? Lng { get; set; }
        public decimal? Lat { get; set; }
        public string ThoiGianNhapKho { get; set; }
        public string ThoiGianXuatKho { get; set; }
        public bool IsKichHoatLuuThong { get; set; }
        public string ThoiGianKichHoatBaoHiem { get; set; }
        public bool IsXuatBan { get; set; }
        public string ThoiGianBanHang { get; set; }
        public string BackgroudTitle
        {
            get
            {
                // A non-empty ThoiGianNhapKho selects the first hex color; anything else,
                // including both times being empty, selects the second.
                if (!string.IsNullOrEmpty(ThoiGianNhapKho))
                    return "#FCF5F0";
                return "#EFF9F9";
            }
        }
        public bool IsBaoHiem
        {
            get
            {
                // True only when both times are null or empty, e.g. an empty ThoiGianNhapKho with
                // ThoiGianXuatKho set gives false.
                return string.IsNullOrEmpty(ThoiGianNhapKho) && string.IsNullOrEmpty(ThoiGianXuatKho);
            }
        }
        public bool IsThoiGianNhap
        {
            get
            {
                // As the plain negation of IsBaoHiem, exactly one of the two is true for any
                // record.
                return !IsBaoHiem;
            }
        }
        public string TextColorTitle
        {
            get
            {
                if (!string.IsNullOrEmpty(ThoiGianNhapKho))
                    return "#DA6318";
                return "#01A8A9";
            }
        }
        public string ThoiGianGhiDuLieu
        {
            get
            {
                // Prefers ThoiGianNhapKho; when it is empty this returns ThoiGianXuatKho, which
                // may itself be null or empty.
                if (string.IsNullOrEmpty(ThoiGianNhapKho))
                    return ThoiGianXuatKho;
                return ThoiGianNhapKho;
            }
        }
        public string TextLuuThong
        {
            get
            {
                if (!IsKichHoatLuuThong)
                    return "*Sản phẩm không bảo hiểm";
                return "*Sản phẩm bảo hiểm";
            }
        }
        public Color ColorLuuThong
        {
            get
            {              
                if (!IsKichHoatLuuThong)
                    return Color.Red;
                return Color.Black;
            }
        }
        public string Title
        {
            get
            {
                // Uses the same test as BackgroudTitle, so a record with no times at all still
                // reads "Xuất kho".
                if (string.IsNullOrEmpty(ThoiGianNhapKho))
                    return "Xuất kho";
                return "Nhập kho";
            }
        }
    }

    public class MSanPhamLienQuan
    {
        public string tenSanPham { get; set; }
        public string pathHinhAnh { get; set; }
    }

    public class MLayHanhTrinhSanPham_Data
    {
        public List<MHanhTrinhSanPham> thongTinHanhTrinh { get; set; }
        public MVeChungToi thongTinVeChungToi { get; set; }
        public List<MSanPhamLienQuan> thongTinSanPham { get; set; }
    }

    public class MLayHanhTrinhSanPham_RP: MBase
    {
        public List<MLayHanhTrinhSanPham_Data> data { get; set; }
    }

}
