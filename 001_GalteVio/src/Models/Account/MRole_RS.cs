/*
 * Response model extending MBase whose Data is a list of integers.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Account
{
    public class MRole_RS : MBase
    {
        public List<int> Data { get; set; }
    }
}
