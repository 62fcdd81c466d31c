/*
 * Response model extending MBase whose Data is a plain list of strings.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ACTCard
{
    public class MCapTheACT_RS: MBase
    {
        public List<string> Data { get; set; }
    }
}
