namespace GalteVio.Models.ACTCard
{
    /// <summary>
    /// Looks up one card by tag.
    /// </summary>
    public class MXemTheACT_RQ : MBaseRequest
    {
        /// <summary>
        /// Mã ID Super Form
        /// Hoặc Mã ID TruePoint
        /// </summary>
        public string RFID { get; set; }
    }
}
