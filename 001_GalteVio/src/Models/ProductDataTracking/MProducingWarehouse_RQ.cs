/*
 * Request payload extending MBaseRequest with three strings: TruePoint, GuidUser and
 * forManagerUser.
 */
namespace GalteVio.Models.ProductDataTracking {
    public class MProducingWarehouse_RQ : MBaseRequest {

        public string TruePoint { get; set; }
        public string GuidUser { get; set; }
        public string forManagerUser { get; set; }
    }

}
