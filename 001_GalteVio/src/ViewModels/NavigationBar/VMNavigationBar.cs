/*
 * Backs a navigation bar. Its back command raises BackButtonTapped when a handler is attached.
 * Otherwise it closes any open popups and pops the main page's navigation stack. It also reports a
 * status bar height, chosen by screen height on iOS or read from a platform service elsewhere, and
 * a fixed bar height of 45.
 */
using System;
using GalteVio.Service;
using GalteVio.Service.Interface;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GalteVio.ViewModels.NavigationBar
{
    public class VMNavigationBar
    {
        /// <summary>
        /// Resolved once per instance; it is read only on non-iOS platforms.
        /// </summary>
        IDeviceStatusBar statusBar = DependencyService.Get<IDeviceStatusBar>();
        public VMNavigationBar()
        {
            BackButtonCommand = new Command(BackButtonAction);

        }
        public event EventHandler BackButtonTapped;
        public Command BackButtonCommand { get; set; }
        private void BackButtonAction()
        {
            // An attached handler fully replaces the default behaviour, so no popup or page is
            // closed here.
            if (BackButtonTapped != null)
            {
                BackButtonTapped(this, new BackButtonPressedEventArgs());
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    // Neither pop is awaited, so the page pop starts without waiting for the
                    // popups to finish closing.
                    PopupNavigation.Instance.PopAllAsync();
                }
                Application.Current.MainPage.Navigation.PopAsync();
            }
        }
        public int StartusBarHeight
        {
            get
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Both bounds are exclusive: a ScreenHeight of 896 gives 44, while 800, 667 or
                    // 1024 give 24.
                    if (App.ScreenHeight > 800 && App.ScreenHeight < 1000)
                    {
                        return 44;
                    }
                    else
                    {
                        return 24;
                    }
                }
                else
                {
                    return statusBar.GetHeight();
                }
            }
        }
        public int NavigationBarHeight
        {
            get
            {
                return 45;
            }
        }
    }
}
