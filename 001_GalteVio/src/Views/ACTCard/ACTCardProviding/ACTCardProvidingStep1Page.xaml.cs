/*
 * Creates a VMACTCardProviding view model, binds the page to it, and sends both the navigation
 * bar's back tap and the device back button to its ClosePageCommand.
 */
using GalteVio.ViewModels.ACTCard;
using GalteVio.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ACTCard.ACTCardProviding
{
    public partial class ACTCardProvidingStep1Page : ContentPage
    {
        #region "Properties"

        private ViewModels.ACTCard.VMACTCardProviding PageViewModel;

        #endregion

        #region "Constructors"

        public ACTCardProvidingStep1Page()
        {
            PageViewModel = new ViewModels.ACTCard.VMACTCardProviding();
            InitializeComponent();
            // Set after InitializeComponent, so the loaded XAML elements inherit this context.
            this.BindingContext = PageViewModel;
        }

        #endregion

        #region "Methods"

        #region "Navigation Bar"

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e) => PageViewModel.ClosePageCommand?.Execute(null);

        #endregion

        #region "Back Button"

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.ClosePageCommand?.Execute(null);
            // Returning true blocks the default pop, so closing depends on ClosePageCommand; if it
            // is null, back does nothing.
            return true;
        }

        #endregion

        #endregion
    }
}
