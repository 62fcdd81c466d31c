/*
 * Request payload extending MBaseRequest with one RfiD_CapDo string, an RfiDs list, user strings
 * and nullable options.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductDataTracking {
    public class MPacking_RQ : MBaseRequest {
        public string TruePoint { get; set; }
        public string RfiD_CapDo { get; set; }
        public List<string> RfiDs { get; set; }
        public string GuidUser { get; set; }
        public string ForManager { get; set; }
        /// <summary>
        /// These three flags are independent and nullable, so null, false and true stay distinct,
        /// and nothing here makes them exclusive.
        /// </summary>
        public bool? IsCarton { get; set; }
        public bool? IsBox { get; set; }
        public bool? IsUnit { get; set; }
        public int? IdTenDongGoi { get; set; }
        public int? SoLuongDongGoi { get; set; }
    }
}
