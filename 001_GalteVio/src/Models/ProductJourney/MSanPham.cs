/*
 * Plain holder of two strings, TenSanPham and PathHinhAnh, with no behaviour.
 */
namespace GalteVio.Models.ProductJourney {
    public class MSanPham {
        public string TenSanPham { get; set; }
        public string PathHinhAnh { get; set; }
    }
}
