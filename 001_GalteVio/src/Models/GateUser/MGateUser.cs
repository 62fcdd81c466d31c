/*
 * MGateUser pairs gate_id and gate_name with a Xamarin Color in ColorButton and the two integers
 * ChucNangSerVer and ChucNangClient; MGateUser_Response lists them and MGateUser_Resquest carries
 * a supplier_id.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace GalteVio.Models.GateUser
{
    public class MGateUser
    {
        public string gate_id { get; set; }
        public string gate_name { get; set; }
        public Color ColorButton { get; set; }
        public int ChucNangSerVer { get; set; }
        public int ChucNangClient { get; set; }
    }

    public class MGateUser_Response: MBase
    {
        public List<MGateUser> data { get; set; }
    }

    public class MGateUser_Resquest
    {
        public string supplier_id { get; set; }
    }
}
