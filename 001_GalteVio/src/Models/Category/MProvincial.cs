/*
 * Same row, list and request shape as MDistrict, except that MProvincial_RQ starts with
 * idReference at -1 and ten as an empty string rather than null.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Category
{
    public class MProvincial
    {
        public int id { get; set; }
        public string ma { get; set; }
        public string ten { get; set; }
        public int? idReference { get; set; }
    }

    public class MProvincial_RS : MBase
    {
        public List<MProvincial> Data { get; set; }
    }

    public class MProvincial_RQ : MBaseRequest
    {
        public int? idReference { get; set; } = -1;
        public string ten { get; set; } = "";
    }
}
