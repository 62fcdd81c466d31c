/*
 * One report row with a packaging id, a product GUID, a title and an integer value.
 */
namespace GalteVio.Models.Report {
    public class MStoreQuantityReport
    {
        public int IdDongGoi { get; set; }

        public string GuidSanPham { get; set; }

        public string Title { get; set; }

        public int Value { get; set; }
    }
}
