/*
 * A step page bound to a view model passed in by its caller. Both the on-screen navigation bar
 * back button and the system back button run that view model's PreviousCommand.
 */
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.ACTCard;
using BeldaNex;

namespace GalteVio.Views.ACTCard.ACTCardProviding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ACTCardProvidingStep2Page : ContentPage
    {
        VMACTCardProviding PageViewModel;

        public ACTCardProvidingStep2Page(VMACTCardProviding PageViewModel)
        {
            this.PageViewModel = PageViewModel;
            InitializeComponent();

            // Bindings declared in the XAML resolve against this shared view model once the
            // context is assigned here.
            this.BindingContext = this.PageViewModel;
        }

        void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.PreviousCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.PreviousCommand?.Execute(null);
            // Returning true cancels the platform's default pop, so PreviousCommand alone decides
            // navigation; if it is null, back does nothing.
            return true;
        }
    }
}
