/*
 * Popup that hands the collected list from vmEnterRFID to Result subscribers and then closes; one
 * button raises Result only for a non-empty list, the other just closes.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterRFIDPopup : PopupPage
    {
        public event EventHandler<ObservableCollection<string>> Result;
        public EnterRFIDPopup()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // An empty list raises nothing, so handlers never receive an empty collection.
            if (vmEnterRFID.List.Count > 0)
            {
                // Handlers receive the view model's own collection object and run before the
                // removal request.
                Result?.Invoke(sender, vmEnterRFID.List);
            }
            PopupNavigation.Instance.RemovePageAsync(this);
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            // Closes without raising Result.
            PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
