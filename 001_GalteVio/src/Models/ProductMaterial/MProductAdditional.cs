/*
 * Additional attribute with id, ma and ten, plus the MProductUnit units that go with it.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductMaterial
{
    public class MProductAdditional{
        public int id { get; set; }

        public string ma { get; set; }

        public string ten { get; set; }

        public List<MProductUnit> DanhSachDonVi{ get; set; }
    }
}
