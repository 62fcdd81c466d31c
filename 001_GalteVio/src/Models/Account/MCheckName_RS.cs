/*
 * Response model extending MBase whose lowercase data property is a list of strings.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Account
{
    public class MCheckName_RS : MBase
    {
        public List<string> data { get; set; }
    }
}
