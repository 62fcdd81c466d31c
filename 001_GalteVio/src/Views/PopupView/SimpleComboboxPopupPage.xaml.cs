/*
 * Shows a list of MInfoDanhMuc items as a popup, with optional header text. Tapping an item
 * removes the popup and raises ItemSelect with that item.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using GalteVio.Models;
using Rg.Plugins.Popup.Services;

namespace GalteVio.Views.PopupView
{
    public partial class SimpleComboboxPopupPage
    {
        public event System.EventHandler<MInfoDanhMuc> ItemSelect;
        public SimpleComboboxPopupPage(List<MInfoDanhMuc> bySuppliers, string content = null)
        {
            InitializeComponent();
            BindingContext = bySuppliers;
            // Null or empty content leaves txtContent at its markup-defined text.
            if (!string.IsNullOrEmpty(content))
            {
                txtContent.Text = content;
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            PopupNavigation.Instance.RemovePageAsync(this);
            // Handlers get null if the tapped item isn't an MInfoDanhMuc.
            ItemSelect?.Invoke("NUD", e.Item as MInfoDanhMuc);
        }
    }
}
