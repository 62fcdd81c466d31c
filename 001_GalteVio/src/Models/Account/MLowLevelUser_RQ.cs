namespace GalteVio.Models.Account
{
    /// <summary>
    /// Creates a secondary user under guidUser.
    /// </summary>
    public class MLowLevelUser_RQ : MBaseRequest
    {
        public string Email { get; set; }
        public string UserName { get; set; }
        public int? ForType { get; set; }
        public string guidUser { get; set; }
        public string HoDem { get; set; }
        public string Password { get; set; }
        public string SoDienThoai { get; set; }
        public string Ten { get; set; }
    }
}
