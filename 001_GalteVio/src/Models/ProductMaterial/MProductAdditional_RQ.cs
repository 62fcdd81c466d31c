/*
 * Adds no fields of its own; constructing it still runs the language lookup in MBaseRequest.
 */
namespace GalteVio.Models.ProductMaterial {
    public class MProductAdditional_RQ : MBaseRequest {
        public MProductAdditional_RQ() {
        }
    }
}
