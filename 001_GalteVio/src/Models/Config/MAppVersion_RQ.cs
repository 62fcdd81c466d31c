/*
 * Request model extending MBaseRequest with a Key string and a nullable OS integer.
 */
namespace GalteVio.Models.Config
{
    public class MAppVersion_RQ : MBaseRequest
    {
        public string Key { get; set; }
        public int? OS { get; set; }
    }
}
