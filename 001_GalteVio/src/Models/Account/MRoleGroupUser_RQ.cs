/*
 * Request holding GuidUser and GroupUser, without extending MBaseRequest.
 */
namespace GalteVio.Models.Account
{
    public class MRoleGroupUser_RQ
    {
        public string GuidUser { get; set; }
        public string GroupUser { get; set; }
    }

}
