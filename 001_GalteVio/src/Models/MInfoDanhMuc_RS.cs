/*
 * Response that adds a data list of MInfoDanhMuc items to the common MBase fields.
 */
using System.Collections.Generic;

namespace GalteVio.Models
{
    public class MInfoDanhMuc_RS : MBase
    {
        public List<MInfoDanhMuc> data { get; set; }
    }
}
