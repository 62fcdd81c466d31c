/*
 * Shows a Xamarin.Forms page backed by its own view model, which is created in the constructor.
 * The hardware back button and the navigation bar's back tap both run that model's close command.
 */
using GalteVio.ViewModels.RFID;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.RFID
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollaboratorTruePointSettingPage : ContentPage
    {
        private VMCollaboratorTruePointSetting mCollabTruePointSetting;

        public CollaboratorTruePointSettingPage()
        {
            InitializeComponent();

            mCollabTruePointSetting = new VMCollaboratorTruePointSetting();

            BindingContext = mCollabTruePointSetting;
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
            mCollabTruePointSetting.ClosePageCommand.Execute(null);

            // Returning true cancels the default back navigation, so closing is left to the
            // command above.
            return true;
        }

        /// <summary>
        /// Uses the same close path as the hardware back button, so both exits behave alike.
        /// </summary>
        private void VMNavigationBar_BackButtonTapped(object sender, EventArgs e)
        {
            mCollabTruePointSetting.ClosePageCommand.Execute(null);
        }
    }
}
