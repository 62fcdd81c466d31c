/*
 * MBoxName is an Id, Ma and Ten row with an optional IdReference, and MBoxName_RS wraps a list of
 * them in an MBase response.
 */
using System.Collections.Generic;

namespace GalteVio.Models.BoxPacking
{
    public class MBoxName
    {
        public int Id { get; set; }
        public string Ma { get; set; }
        public string Ten { get; set; }
        public int? IdReference { get; set; }
    }

    public class MBoxName_RS : MBase
    {
        public List<MBoxName> Data { get; set; }
    }
}
