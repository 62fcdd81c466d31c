/*
 * Request holding UserName and Password, without extending MBaseRequest.
 */
namespace GalteVio.Models.Demo
{
    public class InfoUser_QR
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
