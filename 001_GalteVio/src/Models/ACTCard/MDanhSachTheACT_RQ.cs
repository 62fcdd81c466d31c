/*
 * Request model extending MBaseRequest that adds a single Ma string.
 */
namespace GalteVio.Models.ACTCard
{
    public class MDanhSachTheACT_RQ : MBaseRequest
    {
        public string Ma { get; set; }
    }
}
