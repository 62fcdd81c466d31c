/*
 * Request model extending MBaseRequest with GuidUser and GroupUser strings.
 */
namespace GalteVio.Models.Account
{
    public class MGetRole_RQ : MBaseRequest
    {
        public string GuidUser { get; set; }
        public string GroupUser { get; set; }
    }
}
