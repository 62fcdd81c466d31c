/*
 * Shows a popup of buttons; tapping one starts closing the popup and raises SelectButton with that
 * button's CommandParameter parsed as an integer.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectButtonPopup : PopupPage
    {
        public event EventHandler<int> SelectButton;

        public SelectButtonPopup()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.RemovePageAsync(this);
            // The CommandParameter must be an integer string such as "2", or int.Parse throws; the
            // tapped button is passed on as sender.
            SelectButton?.Invoke(sender,int.Parse((sender as Button).CommandParameter.ToString()));
        }
    }
}
