/*
 * Builds a popup page showing two lists, products and materials, both drawn from one account view
 * model. The constructor loads the XAML, runs the two search-bar setup methods, then gives each
 * list its source and a template whose rows show each item's Ten text as a bold label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using GalteVio.Common.Global;
using GalteVio.ViewModels.Account;
using GalteVio.Models.Account;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProductMaterialPopup : PopupPage
    {
        #region Property
        /// <summary>
        /// Created with the popup, so each popup instance reads its lists from its own view model.
        /// </summary>
        TaiKhoanViewModel taiKhoanVM = new TaiKhoanViewModel();
        #endregion

        public SelectProductMaterialPopup()
        {
            // Must run first: it creates the named controls LvSanPham and LvNguyenLieu used below,
            // which would be null before it.
            InitializeComponent();

            SearchBarWithLvNguyenLieu();
            SearchBarWithLvSanPham();

            LvSanPham.ItemsSource = taiKhoanVM.ListSanPham;
            // The factory runs once per cell created, so every row gets its own label.
            LvSanPham.ItemTemplate = new DataTemplate(() =>
            {
                Label lblTen = new Label()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    TextColor = Color.FromHex("#222222"),
                    FontAttributes = FontAttributes.Bold,
                    Padding = new Thickness(15, 15, 15, 15),
                };
                // nameof only yields the path text Ten; items without a Ten property show an empty
                // label.
                lblTen.SetBinding(Label.TextProperty, nameof(LikeWhereProductMaterialFilter.Ten));

                ViewCell viewCell = new ViewCell()
                {
                    View = lblTen,
                };
                return viewCell;
            });

            LvNguyenLieu.ItemsSource = taiKhoanVM.ListNguyenLieu;
            LvNguyenLieu.ItemTemplate = new DataTemplate(() =>
            {
                Label lblTen = new Label()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    TextColor = Color.FromHex("#222222"),
                    FontAttributes = FontAttributes.Bold,
                    Padding = new Xamarin.Forms.Thickness(15, 15, 15, 15),
                };
                lblTen.SetBinding(Label.TextProperty, nameof(LikeWhereProductMaterialFilter.Ten));

                ViewCell viewCell = new ViewCell()
                {
                    View = lblTen,
                };
                return viewCell;
            });
        }
    }
}
