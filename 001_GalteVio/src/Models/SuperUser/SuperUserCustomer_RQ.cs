/*
 * Request carrying GuidUser and ForManager; the base constructor sets the language.
 */
namespace GalteVio.Models.SuperUser {
    public class SuperUserCustomer_RQ : MBaseRequest {
        public string GuidUser { get; set; }

        public string ForManager { get; set; }
    }
}
