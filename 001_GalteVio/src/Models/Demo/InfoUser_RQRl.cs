/*
 * Request holding a single GuidUser, without extending MBaseRequest.
 */
namespace GalteVio.Models.Demo
{
    public class InfoUser_RQRl
    {
        public string GuidUser { get; set; }
    }
}
