/*
 * Request carrying GuidNhaUngDung, a RfiDs string list and GuidUser, with the language taken from
 * the base.
 */
using System.Collections.Generic;

namespace GalteVio.Models.SuperUser {
    public class MUpdateTruePointForSuperUser_RQ : MBaseRequest
    {
        public string GuidNhaUngDung { get; set; }

        public List<string> RfiDs { get; set; }

        public string GuidUser { get; set; }
    }
}
