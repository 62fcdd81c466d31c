/*
 * Chooses the row template for each MDanhSachHangTrinh: rows whose isXuatBan is true get
 * CustomerItem, and all others get JourneyItem.
 */
using GalteVio.Models.ProductJourney;
using Xamarin.Forms;

namespace GalteVio.Views
{
    public class ItemDataTemlateSelectorJourmey: DataTemplateSelector
    {
        public DataTemplate JourneyItem
        {
            get; set;
        }

        public DataTemplate CustomerItem
        {
            get; set;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every bound item must be an MDanhSachHangTrinh, because the cast result is read with
            // no null check.
            if ((item as MDanhSachHangTrinh).isXuatBan)
            {
                return CustomerItem;
            }
            else
            {
                return JourneyItem;
            }
        }
    }
}
