/*
 * Product image record holding its id, owning product id, data, name and path.
 */
namespace GalteVio.Models
{
    public class MImage
    {
        public long id { get; set; }
        public string product_id { get; set; }
        public string image_data { get; set; }
        public string image_name { get; set; }
        public string image_path { get; set; }
    }
}
