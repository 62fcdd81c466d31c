/*
 * Request model extending MBaseRequest with ForManagerUser and GuidUser strings.
 */
namespace GalteVio.Models.BoxPacking
{
    public class MBoxName_RQ: MBaseRequest
    {
        public string ForManagerUser { get; set; }
        public string GuidUser { get; set; }
    }
}
