/*
 * Holds one card entry with its detail rows and derives display values from them. Setting DuLieu
 * copies three labelled GiaTri values into MaCV, HoTen and CMND, and within this class only that
 * setter assigns them. TrangThaiThe drives both imageSource, which picks an embedded image and for
 * -1 flips the content flags, and ThongBao, which picks the heading text.
 */
using GalteVio.Common.Markups;
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;

namespace GalteVio.Models.ACTCard
{
    public class MThongTinTheACT
    {
        public string Id { get; set; }
        public string RFID { get; set; }
        private List<MThongTinChiTietTheACT> duLieu;
        public List<MThongTinChiTietTheACT> DuLieu
        {
            get => duLieu;
            set
            {
                duLieu = value;

                // Null or empty input skips the lookups, so MaCV, HoTen and CMND keep their
                // earlier values.
                if (value != null && value.Count > 0)
                {
                    // Find takes the first row whose TieuDe equals the label exactly; with no
                    // match the ?. yields null, e.g. a list with no "Mã số" row sets MaCV to null.
                    MaCV = value.Find(m => m.TieuDe.Equals("Mã số"))?.GiaTri;
                    HoTen = value.Find(m => m.TieuDe.Equals("Họ tên"))?.GiaTri;
                    CMND = value.Find(m => m.TieuDe.Equals("CMND/CCCD"))?.GiaTri;
                }
            }
        }
        public List<string> HinhAnh { get; set; }
        public string MaCV { get; private set; }
        public string HoTen { get; private set; }
        public string CMND { get; private set; }
        public bool IsNoContent { get; set; }

        /// <summary>
        /// Only an imageSource read in state -1 changes this flag, and nothing here sets it back to
        /// true.
        /// </summary>
        public bool IsContent { get; set; } = true;

        // -1: không hợp thệ
        // 0: hoạt động
        public ImageSource imageSource
        {
            get
            {
                // Values other than -1 and 0 return null and leave the content flags unchanged.
                switch (TrangThaiThe)
                {
                    // Every read in state -1 sets IsContent off and IsNoContent on, whatever the
                    // number of reads.
                    case -1:
                        IsContent = false;
                        IsNoContent = true;
                        return ImageSource.FromResource("GalteVio.Resources.Images.khonghangtrinh.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);
                    case 0:
                        return ImageSource.FromResource("GalteVio.Resources.Images.dangluuthong.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);

                }
                return null;
            }
        }

        public int TrangThaiThe { get; set; }

        public string ThongBao
        {
            get
            {
                switch (TrangThaiThe)
                {
                    case -1:
                        return "KHÔNG TÌM THẤY THÔNG TIN THẺ";
                    case 0:
                        return "THÔNG TIN THẺ CHUYÊN VIÊN ACT";
                }
                return "";
            }
        }
    }

    public class MThongTinChiTietTheACT
    {
        public string TieuDe { get; set; }
        public string GiaTri { get; set; }
    }
}
