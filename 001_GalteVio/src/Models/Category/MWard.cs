/*
 * MWard row and MBase list match the other category models; MWard_RQ's idReference is a
 * non-nullable int, so an unset request holds 0.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Category
{
    public class MWard
    {
        public int id { get; set; }
        public string ma { get; set; }
        public string ten { get; set; }
        public int? idReference { get; set; }
    }

    public class MWard_RS : MBase
    {
        public List<MWard> Data { get; set; }
    }

    public class MWard_RQ : MBaseRequest
    {
        public int idReference { get; set; }
        public string ten { get; set; }
    }
}
