/*
 * Request model extending MBaseRequest with GuidUser, ForManager and Rfid strings.
 */
namespace GalteVio.Models.Account
{
    public class MAuthenticationTruepoint_RQ: MBaseRequest
    {
        public string GuidUser { get; set; }
        public string ForManager { get; set; }
        public string Rfid { get; set; }
    }
}
