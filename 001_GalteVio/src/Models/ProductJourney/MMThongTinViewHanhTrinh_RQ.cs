/*
 * Request extending MBaseRequest with rfid and tenThietBi strings and lng/lat doubles that default
 * to zero.
 */
namespace GalteVio.Models.ProductJourney {
    public class MMThongTinViewHanhTrinh_RQ : MBaseRequest {
        public string rfid { get; set; }
        public string tenThietBi { get; set; }
        public double lng { get; set; }
        public double lat { get; set; }
    }
}
