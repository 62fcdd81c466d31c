/*
 * Request carrying a TruePoint value, GuidUser and ForManager, with the language taken from the
 * base.
 */
namespace GalteVio.Models.SuperUser {
    public class SuperUser_RQ : MBaseRequest
    {
        public string TruePoint { get; set; }

        public string GuidUser { get; set; }

        public string ForManager { get; set; }
    }
}
