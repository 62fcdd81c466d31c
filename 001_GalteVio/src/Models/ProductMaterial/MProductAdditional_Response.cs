/*
 * Response that adds a Data list of MProductAdditional to the MBase fields.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductMaterial
{
    public class MProductAdditional_Response : MBase{
        public List<MProductAdditional> Data { get; set; }
    }
}
