/*
 * Response that adds a Data list of MCustomer records.
 */
using System.Collections.Generic;

namespace GalteVio.Models.SuperUser {
    public class SuperUserCustomer_RS : MBase
    {
        public List<MCustomer> Data { get; set; }
    }
}
