/*
 * Request payload extending MBaseRequest with TruePoint, GuidUser and ForManager strings, an RfiDs
 * string list and a Lat/Lng pair of doubles.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductDataTracking {
    public class MActivatedInsurance_RQ : MBaseRequest {

        public string TruePoint { get; set; }
        /// <summary>
        /// Starts null, so callers must assign the list before sending.
        /// </summary>
        public List<string> RfiDs { get; set; }
        public string GuidUser { get; set; }
        public string ForManager { get; set; }

        /// <summary>
        /// latitude
        /// </summary>
        public double Lat { get; set; }
        /// <summary>
        /// longitude
        /// </summary>
        public double Lng { get; set; }

    }
}
