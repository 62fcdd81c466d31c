namespace GalteVio.Models.Collaborator
{
    /// <summary>
    /// Links a TruePoint tag to a collaborator, recording who performed the change.
    /// </summary>
    public class MUpdateTruePointForCollaborator_RQ : MBaseRequest
    {
        /// <summary>
        /// ID người cộng tác viên
        /// </summary>
        public string GuidCongTacVien { get; set; }

        /// <summary>
        /// ID TruePoint
        /// </summary>
        public string RFID { get; set; }

        /// <summary>
        /// ID người thao tác
        /// </summary>
        public string GuidUser { get; set; }
    }
}
