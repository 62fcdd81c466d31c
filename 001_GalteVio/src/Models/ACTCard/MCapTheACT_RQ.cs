/*
 * Request model extending MBaseRequest that carries an RFID, the Guiduser, the HoDem, Ten, Ma,
 * CMND, SDT and Email strings, and DanhSachHinhAnh as a list of strings.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ACTCard
{
    public class MCapTheACT_RQ : MBaseRequest
    {
        public string RFID { get; set; }
        public string Guiduser { get; set; }
        public string HoDem { get; set; }
        public string Ten { get; set; }
        public string Ma { get; set; }
        public string CMND { get; set; }
        public string SDT { get; set; }
        public string Email { get; set; }
        public List<string> DanhSachHinhAnh { get; set; }
    }
}
