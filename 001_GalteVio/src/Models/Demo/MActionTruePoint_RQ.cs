/*
 * Request model extending MBaseRequest carrying a list of RFID strings in rfiDs.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Demo
{
    public class MActionTruePoint_RQ: MBaseRequest
    {
        public List<string> rfiDs { get; set; }
    }
}
