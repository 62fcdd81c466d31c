/*
 * Two plain holders, MVeTrueData and MVeBaoHiem, each with one GioiThieu string.
 */
namespace GalteVio.Models.ProductJourney {
    public class MVeTrueData {
        public string GioiThieu { get; set; }

    }
    public class MVeBaoHiem {
        public string GioiThieu { get; set; }
    }
}
