/*
 * Response model extending MBase whose lowercase data property is a list of integers.
 */
namespace GalteVio.Models.Account
{
    public class MRoleGroupUser_RS : MBase
    {
        public System.Collections.Generic.List<int> data { get; set; }
    }
}
