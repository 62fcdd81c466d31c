/*
 * Sets up a Xamarin.Forms page that gets its bindings from a VMWriteRFIDIntoDatabase created in
 * the constructor, and sends both the hardware back button and the navigation bar back tap to that
 * view model's ClosePageCommand.
 */
using BeldaNex;
using GalteVio.ViewModels.RFID;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.RFID
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WriteRFIDIntoDatabasePage : ContentPage
    {
        private VMWriteRFIDIntoDatabase vmWriteRFIDIntoDatabase;

        public WriteRFIDIntoDatabasePage()
        {
            InitializeComponent();
            vmWriteRFIDIntoDatabase = new VMWriteRFIDIntoDatabase();
            BindingContext = vmWriteRFIDIntoDatabase;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            vmWriteRFIDIntoDatabase.ClosePageCommand.Execute(null);
            // Returning true marks the back press as handled, so the page does not pop itself and
            // closing is left to the command.
            return true;
        }

        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            // Uses the same close path as the hardware back button, so both ways out behave the
            // same.
            vmWriteRFIDIntoDatabase.ClosePageCommand.Execute(null);
        }
    }
}
