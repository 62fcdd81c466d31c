/*
 * Chooses a display template for each MThongTinHienThiThem by its numeric Type code, mapping codes
 * 0, 1, 2 and 3 to the text, image-collection, video and link templates assigned to the selector.
 */
using System;
using GalteVio.Models.ProductJourney;
using Xamarin.Forms;

namespace GalteVio.Views
{
    public class ItemDataTemlateSelectorProductInfo:DataTemplateSelector
    {
        public DataTemplate TextTemplateItem
        {
            get; set;
        }

        public DataTemplate ImageCollectionTemplateItem
        {
            get; set;
        }

        public DataTemplate VideoTemplateItem
        {
            get; set;
        }

        public DataTemplate LinkTemplateItem
        {
            get; set;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items must be MThongTinHienThiThem, because the cast result is read with no null
            // check.
            var thongTinThem = item as MThongTinHienThiThem;
            switch (thongTinThem.Type)
            {
                case 0:
                    return TextTemplateItem;
                case 1:
                    return ImageCollectionTemplateItem;
                case 2:
                    return VideoTemplateItem;
                case 3:
                    return LinkTemplateItem;
                // Any other Type code, such as 4 or -1, falls back to the text template instead of
                // returning null.
                default:
                    return TextTemplateItem;
            }
        }
    }
}
