/*
 * Shows two tappable lists of MInfoDanhMuc items in a popup. A tap closes the popup and raises
 * ItemSelect with the tapped item, and the sender string tells which list it came from.
 */
using GalteVio.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProDuctPopup : PopupPage
    {
        /// <summary>
        /// Handlers get the sender as "SP" for LvSanPham or "NL" for LvNguyenLieu, and get a null
        /// item if the tapped object is not an MInfoDanhMuc.
        /// </summary>
        public event EventHandler<MInfoDanhMuc> ItemSelect;
        public SelectProDuctPopup(List<MInfoDanhMuc> sanPham, List<MInfoDanhMuc> nguyenLieu)
        {
            InitializeComponent();
            LvNguyenLieu.ItemsSource = nguyenLieu;
            LvSanPham.ItemsSource = sanPham;
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The removal is not awaited, so ItemSelect fires while the popup may still be
            // closing.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this);
            ItemSelect?.Invoke("SP", e.Item as MInfoDanhMuc);
        }

        private void ListView_ItemTapped_NL(object sender, ItemTappedEventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this);
            ItemSelect?.Invoke("NL", e.Item as MInfoDanhMuc);
        }
    }
}
