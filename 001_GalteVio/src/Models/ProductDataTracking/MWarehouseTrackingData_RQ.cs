/*
 * Request model extending MBaseRequest that gathers TruePoint, GuidProduct, GuidUser,
 * ForManagerUser, Role, a list of Rfid strings and coordinates, plus IsXuatBan, two XuatKho guids,
 * four NguoiMua strings and a list of MAdditionalInformationForRequest entries.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductDataTracking
{
    public class MWarehouseTrackingData_RQ : MBaseRequest
    {
        public string TruePoint { get; set; }
        public string GuidProduct { get; set; }
        public string GuidUser { get; set; }
        public string ForManagerUser { get; set; }
        public int Role { get; set; }
        public List<string> Rfid { get; set; }
        /// <summary>
        /// lat and lng are non-nullable doubles, so an unset request holds 0 for both.
        /// </summary>
        public double lat { get; set; }
        public double lng { get; set; }

        /// <summary>
        /// A plain bool here, so it defaults to false when unset, unlike the nullable IsXuatBan in
        /// MXuatNhapSanPham_RQ.
        /// </summary>
        public bool IsXuatBan { get; set; }
        public string GuidTruePointXuatKho { get; set; }
        public string GuidKhachHangXuatKho { get; set; }

        public string HoTenNguoiMua { get; set; }
        public string SdtNguoiMua { get; set; }
        public string EmailNguoiMua { get; set; }
        public string DiaChiNguoiMua { get; set; }


        public List<MAdditionalInformationForRequest> DanhSachThongTinBoSung { get; set; }
    }

    public class MAdditionalInformationForRequest
    {
        public int IdDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string GiaTri { get; set; }
    }
}
