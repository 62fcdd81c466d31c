using System;

namespace GalteVio.Models.Account
{
    /// <summary>
    /// A TruePoint authentication record with its location and activation details.
    /// </summary>
    public class MAuthenticationTruepoint
    {
        public string Id { get; set; }
        public string RFID { get; set; }
        public string ForNhaUngDung { get; set; }
        public string DinhDanh { get; set; }
        public decimal? Lng { get; set; }
        public decimal? Lat { get; set; }

        // Nếu xác thực là cho chính mình
        // Thì cái này sẽ đánh dấu ID user là ai
        // Chỉ ấp dụng cho nhu cầu đánh dấu ai là
        // người đã xác thực
        public string IdActived { get; set; }
        /// <summary>
        /// Null until the record has been activated.
        /// </summary>
        public DateTime? DateActived { get; set; }

        public string GhiChu { get; set; }
    }
}
