/*
 * A page bound to the shared box-packing view model that collects a whole-number child quantity of
 * at least 2, with both back paths running the view model's previous command.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalteVio.Common;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using GalteVio.ViewModels.ProductDataTracking;
using BeldaNex;
using Xamarin.Essentials;
using GalteVio.ViewModels.NavigationBar;

namespace GalteVio.Views.ProductTracking.ComboPacking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoxPack_InputChildQuantityPage : ContentPage
    {
        private VMBoxPacking PageViewModel;
        public BoxPack_InputChildQuantityPage(VMBoxPacking PageViewModel)
        {
            this.PageViewModel = PageViewModel;
            this.InitializeComponent();
            this.BindingContext = this.PageViewModel;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            PageViewModel.PreviousCommand?.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            PageViewModel.PreviousCommand?.Execute(null);

            // Returning true stops the platform's own back navigation, so the previous command
            // handles navigation instead.
            return true;
        }

        private void BorderlessEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            BorderlessEntry entry = sender as BorderlessEntry;
            if(!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Typing a decimal point restores the prior text, or "2" if there was none, so
                // "3." becomes "3".
                if(e.NewTextValue.Contains("."))
                {
                    entry.Text = string.IsNullOrEmpty(e.OldTextValue) ? "2" : e.OldTextValue;
                    return;
                }
                else if(!long.TryParse(e.NewTextValue, out long quantity))
                {
                    // Non-numeric or overflowing text reverts the same way.
                    entry.Text = string.IsNullOrEmpty(e.OldTextValue) ? "2" : e.OldTextValue;
                }
                else if(quantity < 2)
                {
                    // Values below 2, such as "0" or "-5", become "2".
                    entry.Text = "2";
                }
            }
        }

        private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            BorderlessEntry entry = sender as BorderlessEntry;
            // Empty text is allowed while typing but is filled with "2" when focus leaves.
            if(string.IsNullOrEmpty(entry.Text))
            {
                entry.Text = "2";
            }
        }
    }
}
