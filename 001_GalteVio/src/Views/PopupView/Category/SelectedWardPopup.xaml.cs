/*
 * Shows the wards of one district in a popup; a tapped ward is passed to the view model's
 * selection command, and the popup then closes itself. Subscribers to ItemSelected are attached
 * directly to the view model's event.
 */
using Rg.Plugins.Popup.Pages;
using System;
using GalteVio.ViewModels.Popup;
using GalteVio.Models.Category;
using Xamarin.Forms;
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Common.Markups;

namespace GalteVio.Views.PopupView.Category
{
    public partial class SelectedWardPopup : PopupPage
    {
        private MDistrict _district;
        public MDistrict District { 
            get => _district;
            set
            {
                _district = value;
                PageViewModel.District = District;
            }
        }
        public event EventHandler ItemSelected
        {
            add { PageViewModel.ItemSelected += value; }
            remove { PageViewModel.ItemSelected -= value; }
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so the District setter called
        /// there can already reach PageViewModel.
        /// </summary>
        VMSelectedWard PageViewModel = new VMSelectedWard();
        public SelectedWardPopup(MDistrict District)
        {
            this.District = District;
            BindingContext = PageViewModel;
            InitializeComponent();
        }

        async void ViewCell_Tapped(object sender, System.EventArgs e)
        {
            var view = (ViewCell)sender;
            // If no command is set, the tap still closes the popup without selecting anything.
            PageViewModel.ItemSelectedCommand?.Execute((MWard)view.BindingContext);
            await ParentView.RemoveRgPopup(true);
        }
    }
}
