/*
 * Report request for one TruePoint GUID with optional TuNgay and DenNgay dates and an optional
 * IsXuatKho flag.
 */
using System;

namespace GalteVio.Models.Report {
    public class MStoreQuantityReport_RQ : MBaseRequest
    {
        public string GuidTruePoint { get; set; }

        public DateTime? TuNgay { get; set; }

        public DateTime? DenNgay { get; set; }

        public bool? IsXuatKho { get; set; }
    }
}
