/*
 * Plain record pairing an ID with NameGate, RFIDStore and the integer FuctionService.
 */
namespace GalteVio.Models.Account
{
    public class MRoleGroupUser
    {
        public int ID { get; set; }
        public string NameGate { get; set; }
        public string RFIDStore { get; set; }
        public int FuctionService { get; set; }
    }
}
