using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    /// <summary>
    /// Spinner shown while a request runs. The user cannot close it; its caller removes it.
    /// </summary>
    public class BusyPopupPage : PopupPage
    {
        public BusyPopupPage()
        {
            CloseWhenBackgroundIsClicked = false;
            Content = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        protected override bool OnBackButtonPressed() => true;
    }
}
