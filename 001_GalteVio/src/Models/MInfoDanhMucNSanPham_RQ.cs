namespace GalteVio.Models
{
    /// <summary>
    /// Request carrying GuidUser and ForManager; the language code comes from the base constructor.
    /// </summary>
    public class MInfoDanhMucNSanPham_RQ : MBaseRequest
    {
        public string GuidUser { get; set; }
        public string ForManager { get; set; }
    }
}
