/*
 * Code-behind for the home page. Each time the page appears it shows a busy popup, fetches the API
 * domain, then loads the app config and may show an optional or required update alert, and finally
 * removes the busy popup on the main thread. The skip-version setting links two parts: a callback
 * in the optional alert writes it, and the back-button handler reads it. The back button is
 * consumed on every path, either silently or by opening a quit popup.
 */
using GalteVio.Common.Utils;
using GalteVio.Translate.Language;
using GalteVio.ViewModels;
using GalteVio.Views.PopupView;
using ZXing.Net.Mobile.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using GalteVio.Views.PopupView;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalteVio.Common.Utils;
using GalteVio.Common.Configurations;
using GalteVio.Translate.Language;
using GalteVio.ViewModels;
using GalteVio.Views.PopupView;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using GalteVio.Enums;
using GalteVio.Common.Configurations;
using GalteVio.Common.Configurations.ConfigApp;
using GalteVio.Services;
using GalteVio.Services.DataService;
using UpdateStatusEnums = GalteVio.Enums.EnumList.UpdateStatusEnums;

namespace GalteVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Holds the BoxView named "ListBox" inside the last tapped item, so the next tap can
        /// recolor it before a new one is picked.
        /// </summary>
        BoxView bvTemp;
        public MainPage()
        {
            InitializeComponent();
            AppShell.Current.Title = Language.btn_home;
            lblVersion.Text = $"({AppSettingsService.GetCurrentAppVersion()})";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, so the page finishes appearing while the startup work runs. This runs
            // on every appearance, not just the first.
            CallInitApp();
        }

        private async void BtnScan_Clicked(object sender, EventArgs e)
        {
            (BindingContext as NavigationPageVM).ScanCommand.Execute(null);
        }
        private async void BtnChangeLanguage_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new CommonPoppupPage(new ConfirmChangeLaguaguePopupVM(), new Size(.6, .6), false));
        }

        private async void TapDataMain_Tapped(object sender, EventArgs e)
        {
            // Resets the previous selection first, so the highlight change applies to the newly
            // tapped item.
            if (bvTemp != null)
            {
                bvTemp.Color = Color.White;
            }
            if (sender is View)
            {
                View box = sender as View;
                if (sender != null)
                {
                    box.Opacity = 1.0;
                }
                // Looks up the name in the tapped view's XAML namescope. If no element has that
                // name, the result is null and only the null check below prevents a crash.
                bvTemp = box.FindByName<BoxView>("ListBox");
                if (bvTemp != null)
                {
                    bvTemp.BackgroundColor = Color.Transparent;
                }
            }
        }
        private async void ClickGotoPolicy_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(@"http://privacy.example/privacy-policy"));
        }
        protected override bool OnBackButtonPressed()
        {
            // The stored value is a string. A non-numeric or empty value fails TryParse and falls
            // through to the popup checks.
            string saveAppVzersion = CommonMethods.GetSkipAppVersion();
            // Example: with a stored skip version of "105" and a current version number of 104,
            // the press is swallowed with no popup.
            if(int.TryParse(saveAppVzersion, out int checkVersion) && CommonMethods.ConvertVersionAppToNumber() < checkVersion)
            {
                return true;
            }

            // Any open Rg popup, such as the busy or update popup, also swallows the press, so a
            // quit popup never stacks on top of another popup.
            if(PopupNavigation.Instance.PopupStack.Count > 0)
            {
                return true;
            }
            QuitPopupPage popup = new QuitPopupPage();
            GalteVio.Common.Utils.ExtensionMethods.AddToCenterWithAnimation(popup);
            // Returning true tells Xamarin.Forms the press was handled, so the page is never
            // popped here.
            return true;
        }

        private async void LogOut_Tapped(object sender, EventArgs e)
        {
            UserLogoutPopupPage popup = new UserLogoutPopupPage();
            GalteVio.Common.Utils.ExtensionMethods.AddToCenterWithAnimation(popup);
        }

        private async Task CallInitApp()
        {
            var popupBusy = new BusyPopupPage();
            popupBusy.AddToCenterWithAnimation();
            // The domain is fetched before the update check, so the config request that follows
            // runs after it.
            await CommonMethods.GetApiURLDomainFromServer();
            await CheckAppUpdate();
            // The popup removal is marshalled to the UI thread because the awaited calls may
            // resume elsewhere.
            await Device.InvokeOnMainThreadAsync(() =>
            {
                popupBusy.RemoveRgPopup(true);
            });
        }

        private async Task CheckAppUpdate()
        {
            AppConfigModel appConfigModel = await new ConfigService().GetAppConfig();
            string savedValue = CommonMethods.GetSkipAppVersion();
            // Enum.TryParse accepts member names or numeric strings. A number that matches no
            // member parses successfully but hits neither case below, so no dialog is shown.
            if (null != appConfigModel && !string.IsNullOrEmpty(appConfigModel.AppUpdateStatus) && Enum.TryParse(appConfigModel.AppUpdateStatus, out UpdateStatusEnums statusUpdate))
            {
                // A missing or non-integer latest version shows no dialog and the page stays
                // usable.
                if (!int.TryParse(appConfigModel.AppUpdateLatestVersion, out int serverVersion))
                {
                    return;
                }
                await Task.Delay(100);
                string updateInfo = appConfigModel.AppUpdateLatestVersionInfo;
                // Dialogs are built on the main thread because they create UI elements.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    switch (statusUpdate)
                    {
                        case UpdateStatusEnums.Optional:
                            // The optional alert has two buttons. The second callback stores the
                            // server version as skipped, and the back-button handler compares
                            // against that value.
                            new CustomAlerPopPopup(
                                "Thông báo",
                                string.IsNullOrEmpty(updateInfo) ? "Đã có phiên bản mới trên kho ứng dụng!" : updateInfo,
                                "Để sau",
                                "Cập nhật",
                                () =>
                                {
                                    // Only iOS and Android open a store page. Other platforms do
                                    // nothing on tap.
                                    switch (Device.RuntimePlatform)
                                    {
                                        case Device.iOS:
                                            Launcher.TryOpenAsync("https://apps.apple.com/us/app/truedata/id1587648487");
                                            break;
                                        case Device.Android:
                                            Launcher.TryOpenAsync("https://play.google.com/store/apps/details?id=com.galtevio");
                                            break;
                                    }
                                },
                                () =>
                                {
                                    CommonMethods.SetSkipAppVersion(serverVersion);
                                });
                            break;
                        case UpdateStatusEnums.Required:
                            // The required alert has a single button that only opens the store. It
                            // stores no skip version, so the alert shows again on the next
                            // appearance.
                            new CustomAlerPopPopup(
                                "Thông báo",
                                string.IsNullOrEmpty(updateInfo) ? "Đã có phiên bản mới trên kho ứng dụng, vui lòng cập trước khi sử dụng!" : updateInfo,
                                "Cập nhật",
                                () =>
                                {
                                    switch (Device.RuntimePlatform)
                                    {
                                        case Device.iOS:
                                            Launcher.TryOpenAsync("https://apps.apple.com/us/app/truedata/id1587648487");
                                            break;
                                        case Device.Android:
                                            Launcher.TryOpenAsync("https://play.google.com/store/apps/details?id=com.galtevio");
                                            break;
                                    }
                                });
                            break;
                    }
                });
            }
        }


    }
}
