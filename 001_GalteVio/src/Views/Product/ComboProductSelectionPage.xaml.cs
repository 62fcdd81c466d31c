/*
 * Code-behind for a Xamarin.Forms content page whose layout is defined in XAML, compiled at build
 * time and loaded when the page is constructed.
 */
using GalteVio.ViewModels.NavigationBar;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComboProductSelectionPage : ContentPage
    {
        public ComboProductSelectionPage()
        {
            // Builds the page's elements from the XAML, so it must run before any element named in
            // the XAML is used.
            InitializeComponent();
        }
        private  void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {

        }
    }
}
