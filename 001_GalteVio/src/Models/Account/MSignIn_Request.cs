/*
 * Request model extending MBaseRequest carrying lowercase username and password strings.
 */
namespace GalteVio.Models.Account
{
    public class MSignIn_Request : MBaseRequest
    {
        public string username { get; set; }
        public string password { get; set; }
    }
}
