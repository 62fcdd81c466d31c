namespace GalteVio.Models.Account
{
    /// <summary>
    /// Password is the current one; NewPassword and ReNewPassword the new one twice.
    /// </summary>
    public class MPasswordUpdate_RQ : MBaseRequest
    {
        public string GuidUser { get; set; }
        public string Password { get; set; }
        public string NewPassword { get; set; }
        public string ReNewPassword { get; set; }
    }
}
