/*
 * User record of account, name, grouping and contact strings, with an integer ForType and an
 * optional DateCreated.
 */
using System;

namespace GalteVio.Models.Demo
{
    public class InfoUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Alias { get; set; }
        public string Pwd { get; set; }
        public string HoDem { get; set; }
        public string Ten { get; set; }
        public string ForCompany { get; set; }
        public string ForManager { get; set; }
        public string ForGroup { get; set; }
        public string SoDienThoai { get; set; }
        public string Email { get; set; }
        public int ForType { get; set; }
        public DateTime? DateCreated { get; set; }

        /// <summary>
        /// Joins HoDem and Ten with one space, e.g. "A" and "B" give "A B"; a null part becomes
        /// empty and leaves a stray leading or trailing space.
        /// </summary>
        public string FullName { get => HoDem + " " + Ten; }
    }

}
