/*
 * Request extending MBaseRequest that carries a single Rfid string.
 */
namespace GalteVio.Models.ProductJourney {
    public class MProductJourney_RQ : MBaseRequest {
        public string Rfid { get; set; }
    }
}
