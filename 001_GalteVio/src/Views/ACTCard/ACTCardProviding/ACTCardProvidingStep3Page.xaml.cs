/*
 * Binds this page to the given view model, starts NFC on construction, and sends both back paths
 * to the view model's previous command.
 */
using GalteVio.ViewModels.ACTCard;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ACTCard.ACTCardProviding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ACTCardProvidingStep3Page : ContentPage
    {
        private VMACTCardProviding PageViewModel;
        public ACTCardProvidingStep3Page(VMACTCardProviding PageViewModel)
        {
            this.PageViewModel = PageViewModel;
            InitializeComponent();
            this.BindingContext = this.PageViewModel;
            // Runs once per page instance, after the binding context is set.
            this.PageViewModel.StartNFC();
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            this.PageViewModel.PreviousCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            this.PageViewModel.PreviousCommand?.Execute(null);
            // True suppresses the default back navigation, leaving it to the previous command.
            return true;
        }
    }
}
