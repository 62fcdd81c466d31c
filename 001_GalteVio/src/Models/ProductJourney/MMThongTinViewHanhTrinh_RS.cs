/*
 * Response extending MBase whose Data holds MThongTinViewHanhTrinh items and is null until
 * assigned.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductJourney {
    public class MMThongTinViewHanhTrinh_RS : MBase {
        public List<MThongTinViewHanhTrinh> Data { get; set; }
    }
}
