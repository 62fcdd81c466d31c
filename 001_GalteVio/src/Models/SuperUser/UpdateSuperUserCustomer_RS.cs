/*
 * Customer contact fields plus GuidUser and ForManager. Unlike the other request and response
 * models here, it extends neither base class.
 */
namespace GalteVio.Models.SuperUser {
    public class UpdateSuperUserCustomer_RS
    {
        public string HoTen { get; set; }

        public string SoDienThoai { get; set; }

        public string Email { get; set; }

        public string DiaChi { get; set; }

        public string GuidUser { get; set; }

        public string ForManager { get; set; }
    }
}
