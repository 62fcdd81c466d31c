/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; the constructor only
 * loads that markup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.ProductTracking.ComboPacking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanComboTagPage : ContentPage
    {
        public ScanComboTagPage()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }

        void VMNavigationBar_BackButtonTapped(object sender, System.EventArgs e)
        {
        }
    }
}
