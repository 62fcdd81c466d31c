namespace GalteVio.Models.Account
{
    /// <summary>
    /// Deletes a sub-user belonging to the current account.
    /// </summary>
    public class MLowLevelUserDeletion_RQ
    {
        /// <summary>
        /// ID Người Hiện Tại
        /// </summary>
        public string GuidNhaUngDung { get; set; }

        /// <summary>
        /// ID của user cần xoá
        /// </summary>
        public string GuidUserThuCap { get; set; }
    }
}
