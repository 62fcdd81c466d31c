/*
 * Request model extending MBaseRequest with EnumChucNang, a list of RFID strings, MaCha,
 * GuidProduct, GuidUser, GuidKhachHang, a nullable IsXuatBan and nullable Lng and Lat.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Demo
{
    public class MXuatNhapSanPham_RQ: MBaseRequest
    {
        public int EnumChucNang { get; set; }
        public List<string> RFID { get; set; }
        public string MaCha { get; set; }
        public string GuidProduct { get; set; }
        public string GuidUser { get; set; }
        public bool? IsXuatBan { get; set; }
        public string GuidKhachHang { get; set; }
        public decimal? Lng { get; set; }
        public decimal? Lat { get; set; }
    }
}
