/*
 * Response extending MBase whose Data lists MProductJourney items and is null until assigned.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductJourney {
    public class MProductJourney_RS : MBase {
        public List<MProductJourney> Data { get; set; }
    }
}
