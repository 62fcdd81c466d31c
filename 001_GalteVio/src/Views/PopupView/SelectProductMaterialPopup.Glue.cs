using System;
using System.Collections.Generic;
using GalteVio.Models;
using GalteVio.Models.ProductMaterial;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GalteVio.Views.PopupView
{
    // What the code-built InitializeComponent and the callers ask of the popup: the constructor
    // its callers use, the view model, the confirm event, the handlers it wires and its row
    // templates (the additional-value row is AdditionalValueRow).
    public partial class SelectProductMaterialPopup
    {
        public VMSelectProductMaterial PageViewModel;

        public event EventHandler<MProductMaterialValue> ConfirmEvent
        {
            add => PageViewModel.ConfirmEvent += value;
            remove => PageViewModel.ConfirmEvent -= value;
        }

        public SelectProductMaterialPopup(List<MInfoDanhMuc> sanPham, List<MInfoDanhMuc> nguyenLieu, List<MProductAdditional> thongTinBoSung, MProductMaterialValue daChon)
        {
            PageViewModel = new VMSelectProductMaterial(sanPham, nguyenLieu, thongTinBoSung, daChon);
            BindingContext = PageViewModel;
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("PageView", this);
            InitializeComponent();
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e) => PageViewModel?.ClosePageCommand?.Execute(null);

        // One name is chosen: a product tapped drops the material chosen, and the other way round.
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e) => PageViewModel.MaterialSelectedItem = null;

        private void ListView_ItemTapped_NL(object sender, ItemTappedEventArgs e) => PageViewModel.ProductSelectedItem = null;

        private class ProductItemTemplate
        {
            internal SelectProductMaterialPopup root;
            internal object LoadDataTemplate()
            {
                var name = new Label { FontSize = 14, TextColor = Color.FromHex("#222222"), FontAttributes = FontAttributes.Bold, Padding = new Thickness(15) };
                name.SetBinding(Label.TextProperty, "Ten");
                return new ViewCell { View = name };
            }
        }

        private sealed class MaterialItemTemplate : ProductItemTemplate { }

        private sealed class AdditionalValueItemTemplate
        {
            internal SelectProductMaterialPopup root;
            internal object LoadDataTemplate() => new AdditionalValueRow { parentValues = new object[] { root } }.LoadDataTemplate();
        }

        private sealed partial class AdditionalValueRow { internal object[] parentValues = new object[0]; }
    }
}
