namespace GalteVio.Models.Account
{
    /// <summary>
    /// The signed-in user; each field is kept in Application.Current.Properties under its own name.
    /// </summary>
    public class MSignInData_Response
    {
        public string Id { get; set; }
        public int ForType { get; set; }
        public string HoDem { get; set; }
        public string Ten { get; set; }
        public string ForGroup { get; set; }
        public string ForManager { get; set; }
        public bool IsAdmin { get; set; }
    }
}
