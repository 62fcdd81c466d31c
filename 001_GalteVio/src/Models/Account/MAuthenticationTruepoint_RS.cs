/*
 * Response model extending MBase whose Data lists MAuthenticationTruepoint records.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Account
{
    public class MAuthenticationTruepoint_RS : MBase
    {
        public List<MAuthenticationTruepoint> Data { get; set; }
    }
}
