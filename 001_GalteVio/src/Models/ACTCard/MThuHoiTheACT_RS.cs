/*
 * Response model extending MBase whose Data is a list of strings.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ACTCard
{
    public class MThuHoiTheACT_RS : MBase
    {
        public List<string> Data { get; set; }
    }
}
