/*
 * MDistrict is an id, ma and ten row with an optional idReference; MDistrict_RS lists them, and
 * MDistrict_RQ sends a nullable idReference and ten that both start unset.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Category
{
    public class MDistrict
    {
        public int id { get; set; }
        public string ma { get; set; }
        public string ten { get; set; }
        public int? idReference { get; set; }
    }

    public class MDistrict_RS : MBase
    {
        public List<MDistrict> Data { get; set; }
    }

    public class MDistrict_RQ: MBaseRequest
    {
        public int? idReference { get; set; }
        public string ten { get; set; }
    }
}
