/*
 * Shows a popup for one province whose districts come from a VMSelectedDistrict view model. The
 * page passes the province to the view model, binds to it and forwards ItemSelected handlers to
 * it; tapping a cell runs the view model's command with that district and then closes the popup.
 */
using GalteVio.Common.Utils;
using GalteVio.Models.Category;
using GalteVio.ViewModels.Popup;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView.Category
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectedDistrictPopup : PopupPage
    {
        VMSelectedDistrict PageViewModel;
        MProvincial _provincial;
        public MProvincial Provincial{
            get => _provincial;
            set
            {
                _provincial = value;
                PageViewModel.Provincial = Provincial;
            }
        }

        /// <summary>
        /// Handlers are stored on the view model's event, not on the page.
        /// </summary>
        public event EventHandler ItemSelected
        {
            add
            {
                PageViewModel.ItemSelected += value;
            }
            remove
            {
                PageViewModel.ItemSelected -= value;
            }
        }

        public SelectedDistrictPopup(MProvincial Provincial)
        {
            // The view model must exist before Provincial is set, because the setter writes to it.
            PageViewModel = new VMSelectedDistrict();
            this.Provincial = Provincial;
            this.BindingContext = PageViewModel;
            InitializeComponent();
        }

        private async void ViewCell_Tapped(object sender, EventArgs e)
        {
            var viewcell = (ViewCell)sender;
            // The cast expects the cell's BindingContext to be an MDistrict. If the command is
            // null, nothing runs, but the popup still closes.
            PageViewModel.ItemSelectedCommand?.Execute((MDistrict)viewcell.BindingContext);
            await this.RemoveRgPopup(true);
        }
    }
}
