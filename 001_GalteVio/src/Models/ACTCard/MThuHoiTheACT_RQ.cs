/*
 * Request model extending MBaseRequest carrying an entry Id and the Guiduser string.
 */
namespace GalteVio.Models.ACTCard
{
    public class MThuHoiTheACT_RQ : MBaseRequest
    {
        public string Id { get; set; }
        public string Guiduser { get; set; }
    }
}
