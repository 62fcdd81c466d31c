/*
 * Request holding only a UserName, without extending MBaseRequest.
 */
namespace GalteVio.Models.Account
{
    public class MCheckName_RQ
    {
        public string UserName { get; set; }
    }
}
