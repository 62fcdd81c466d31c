using GalteVio.Models.Account;

namespace GalteVio.Common.Bussiness
{
    /// <summary>
    /// Session state shared by every screen: whether a user is signed in and the TruePoint
    /// (location tag) verified in this session.
    /// </summary>
    public class Setting
    {
        public static Setting Instance { get; } = new Setting();

        private Setting() { }

        public bool IsSignIn { get; set; }

        public MAuthenticationTruepoint CurrentTruePoint { get; set; }
    }
}
