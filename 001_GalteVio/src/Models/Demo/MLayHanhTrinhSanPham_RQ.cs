/*
 * Request model extending MBaseRequest carrying a single rfid string.
 */
namespace GalteVio.Models.Demo
{
    public class MLayHanhTrinhSanPham_RQ: MBaseRequest
    {
        public string rfid { get; set; }
    }
}
