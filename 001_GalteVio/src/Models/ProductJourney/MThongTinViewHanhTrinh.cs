/*
 * View model for one entry: TrangThaiHanhTrinh selects an embedded image resource from the
 * assembly that holds EmbeddedImageResourceMarkup, and the other properties are plain strings,
 * coordinates and counts. IsContent and IsNoContent change only when imageSource is read, so their
 * values depend on that read happening first.
 */
using GalteVio.Common.Markups;
using System;
using System.Reflection;
using Xamarin.Forms;

namespace GalteVio.Models.ProductJourney {
    public class MThongTinViewHanhTrinh {
        public int TrangThaiHanhTrinh { get; set; }

        /// <summary>
        /// Each read builds a new ImageSource, and any code other than 0, 1, 2 or -1 yields null.
        /// </summary>
        public ImageSource imageSource {
            get {
                switch(TrangThaiHanhTrinh) {
                    case 0:
                        return ImageSource.FromResource("GalteVio.Resources.Images.dangluuthong.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);
                    case 1:
                        return ImageSource.FromResource("GalteVio.Resources.Images.xamlandau.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);
                    case 2:
                        return ImageSource.FromResource("GalteVio.Resources.Images.xuatbanxem.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);
                    case -1:
                        // This is a side effect of the getter: one read with code -1 leaves
                        // IsContent false and IsNoContent true, and setting another code later
                        // does not restore them.
                        IsContent = false;
                        IsNoContent = true;
                        return ImageSource.FromResource("GalteVio.Resources.Images.khonghangtrinh.png", typeof(EmbeddedImageResourceMarkup).GetTypeInfo().Assembly);
                    default:
                        return null;
                }

            }
        }
        public bool IsNoContent { get; set; }
        /// <summary>
        /// Defaults to true, so an entry shows content until a -1 code is read.
        /// </summary>
        public bool IsContent { get; set; } = true;
        public string TenSanPham { get; set; }
        public string TrangThaiSanPham { get; set; }
        public string GTIN { get; set; }
        public string EPC { get; set; }
        public string HinhAnhSanPham { get; set; }
        public string RFID { get; set; }
        public string ThongBao1 { get; set; }
        public string ThongBao2 { get; set; }
        public string ThoiGianGhiDuLieu  {get;set; }
        public Decimal? Lng { get; set; }
        public Decimal? Lat { get; set; }




        public bool IsDongGoi { get; set; }
        public int SoLuongSanPhamDongGoi { get; set; }

    }
}
