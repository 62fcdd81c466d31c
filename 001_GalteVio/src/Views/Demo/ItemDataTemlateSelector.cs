/*
 * Picks a list item's data template from its MHanhTrinhSanPham: items with IsXuatBan set get
 * ItemKhachHang, and the rest get one of four templates chosen by their EnumChucNang value. The
 * five templates are settable properties, so they must be assigned before selection runs.
 */
using GalteVio.Models.Demo;
using Xamarin.Forms;

namespace GalteVio.Views.Demo
{
    public class ItemDataTemlateSelector : DataTemplateSelector
    {

        public DataTemplate ItemNguyenLieu { get; set; }
        public DataTemplate ItemCheBien { get; set; }
        public DataTemplate ItemDaiLy { get; set; }
        public DataTemplate ItemThanhPham { get; set; }
        public DataTemplate ItemKhachHang { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            MHanhTrinhSanPham mHanhTrinhSanPham = item as MHanhTrinhSanPham;

            // IsXuatBan is checked first, so it overrides EnumChucNang; for example, a DaiLy item
            // with IsXuatBan true still gets ItemKhachHang.
            if (!mHanhTrinhSanPham.IsXuatBan)
            {
                switch (mHanhTrinhSanPham.EnumChucNang)
                {
                    case EnumChucNangMaHop.DaiLy:
                        return ItemDaiLy;
                    case EnumChucNangMaHop.CheBien:
                        return ItemCheBien;
                    case EnumChucNangMaHop.ThanhPham:
                        return ItemThanhPham;
                    case EnumChucNangMaHop.NguyenLieu:
                        return ItemNguyenLieu;
                    default:
                        // Any EnumChucNangMaHop value not listed above yields no template.
                        return null;
                }
            }
            else
            {
                return ItemKhachHang;
            }

        }
    }
}
