/*
 * Shows a popup for picking an MProvincial item, backed by a VMSelectedProvincial view model that
 * it creates and binds. A tapped cell runs the view model's selection command, then the popup
 * closes itself.
 */
using Rg.Plugins.Popup.Extensions;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using GalteVio.Models.Category;

namespace GalteVio.Views.PopupView.Category
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectedProvincialPopup : PopupPage
    {
        VMSelectedProvincial PageViewModel;

        /// <summary>
        /// Subscribers attach straight to the view model's event, and each add also hooks the
        /// handler that closes this popup; remove undoes both.
        /// </summary>
        public event EventHandler ItemSelected
        {
            add
            {
                PageViewModel.ItemSelected += value;
                PageViewModel.ItemSelected += PageViewModel_ItemSelected;
            }
            remove
            {
                PageViewModel.ItemSelected -= value;
                PageViewModel.ItemSelected -= PageViewModel_ItemSelected;

            }
        }

        private async void PageViewModel_ItemSelected(object sender, EventArgs e)
        {
            await this.RemoveRgPopup();
        }

        public SelectedProvincialPopup()
        {

            PageViewModel = new VMSelectedProvincial();
            BindingContext = PageViewModel;
            InitializeComponent();
        }
        private async void ViewCell_Tapped(object sender, EventArgs e)
        {
            ViewCell viewCell = (ViewCell)sender;
            // The cell's BindingContext must be an MProvincial or the cast throws; a null command
            // is skipped, but the popup still closes.
            PageViewModel.ItemSelectedCommand?.Execute((MProvincial)viewCell.BindingContext);
            await this.RemoveRgPopup();
        }
    }
}
