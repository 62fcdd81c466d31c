/*
 * MBase response whose Data lists MAppVersion entries, each an integer Version, an IsBatBuoc flag
 * and a ThongBao string.
 */
using System;
using System.Collections.Generic;

namespace GalteVio.Models.Config
{
    public class MAppVersion_RS : MBase
    {
        public List<MAppVersion> Data { get; set; }
    }

    public class MAppVersion
    {
        public int Version { get; set; }
        public bool IsBatBuoc { get; set; }
        public string ThongBao { get; set; }
    }
}
