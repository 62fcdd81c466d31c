/*
 * Pairs one MInfoDanhMuc item with the additional values entered for it.
 */
using System.Collections.Generic;

namespace GalteVio.Models.ProductMaterial {
    public class MProductMaterialValue{

        public MInfoDanhMuc Item { get; set; }

        public List<MAdditionalValue> AdditionalInfo { get; set; }

    }
}
