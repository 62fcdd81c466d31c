/*
 * Response model extending MBase whose lowercase data lists InfoUser records.
 */
using System.Collections.Generic;

namespace GalteVio.Models.Demo
{
    public class InfoUser_QP: MBase
    {
        public List<InfoUser> data { get; set; }
    }
}
