/*
 * Shows a gate user's data through a VMInputPoached binding context with the gate name as the
 * title, and closes any open popups when the hardware back button is pressed.
 */
using GalteVio.ViewModels.Demo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using GalteVio.Models.GateUser;
using ZXing.Net.Mobile.Forms;

namespace GalteVio.Views.Demo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SUTruePointSettingPage : ContentPage
	{
        private VMInputPoached mInputPoached;
        public SUTruePointSettingPage (MGateUser gateUser)
		{
			InitializeComponent ();
            // With a null gateUser, no binding context is set and the title stays as the XAML
            // defines it.
            if(gateUser != null)
            {
                this.BindingContext = mInputPoached = new VMInputPoached(gateUser);
                lblNavTitle.Text = gateUser.gate_name;
            }            
        }

        protected override bool OnBackButtonPressed()
        {
            if(PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
            }
            // Returning false lets the default back navigation run as well, so the page also
            // closes.
            return false;
        }
    }
}
