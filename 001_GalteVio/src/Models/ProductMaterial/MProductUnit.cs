/*
 * Unit option with id, ma and ten, plus whether its value is numeric.
 */
namespace GalteVio.Models.ProductMaterial
{
    public class MProductUnit {
        public int id { get; set; }

        public string ma { get; set; }

        public string ten { get; set; }

        public bool isNumber { get; set; }
    }
}
