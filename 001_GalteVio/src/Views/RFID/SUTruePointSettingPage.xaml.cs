/*
 * Code-behind for a page that creates its own VMSUTruePointSetting as binding context and sends
 * both the hardware back button and the navigation bar's back tap to that view model's
 * ClosePageCommand.
 */
using GalteVio.Common.Markups;
using GalteVio.ViewModels.RFID;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.RFID
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SUTruePointSettingPage : ContentPage
    {
        VMSUTruePointSetting mSUTruePointSetting;

        public SUTruePointSettingPage()
        {
            InitializeComponent();
            mSUTruePointSetting = new VMSUTruePointSetting();
            BindingContext = mSUTruePointSetting;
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
            mSUTruePointSetting.ClosePageCommand.Execute(null);
            // Returning true cancels the default back navigation, so leaving the page relies
            // entirely on ClosePageCommand.
            return true;
        }

        void VMNavigationBar_BackButtonTapped(System.Object sender, System.EventArgs e)
        {
            mSUTruePointSetting.ClosePageCommand.Execute(null);
        }
    }
}
