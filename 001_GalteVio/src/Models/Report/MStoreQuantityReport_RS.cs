/*
 * Response that adds a Data list of MStoreQuantityReport rows.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Report {
    public class MStoreQuantityReport_RS : MBase
    {
        public List<MStoreQuantityReport> Data { get; set; }
    }
}
