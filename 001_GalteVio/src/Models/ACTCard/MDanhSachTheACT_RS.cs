/*
 * Response model extending MBase whose Data is a list of MThongTinTheACT entries.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ACTCard
{
    public class MDanhSachTheACT_RS: MBase
    {
        public List<MThongTinTheACT> Data { get; set; }
    }
}
