/*
 * Request model extending MBaseRequest carrying GuidCongTacVien, UserName, Password, name, contact
 * and SoCMND strings, plus an address split into IdTinh, IdHuyen, phuongXa and DiaChi.
 */
using System;

namespace GalteVio.Models.Account
{
    public class MNewCollaboratorUser_RQ : MBaseRequest
    {
        // ID người thực hiện
        public string GuidCongTacVien { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string HoDem { get; set; }
        public string Ten { get; set; }
        public string SoDienThoai { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// GioiTinh and NgaySinh are nullable, so either may be left unset, while the three
        /// location ids are plain ints that default to 0.
        /// </summary>
        public bool? GioiTinh { get; set; }
        public DateTime? NgaySinh { get; set; }
        public string SoCMND { get; set; }
        public int IdTinh { get; set; }
        public int IdHuyen { get; set; }
        public int phuongXa { get; set; }
        public string DiaChi { get; set; }
    }
}
