/*
 * Home screen of the app: builds a VMHome as its binding context, subscribes to NFC plugin events,
 * adapts the layout to the platform and screen size, and starts looping animations once layout has
 * had half a second to run. Construction also starts a chain that shows a busy popup while API
 * domains load, then checks for an app update and may show an optional or required update prompt.
 * Bottom-bar taps route to an about page, to login for signed-out users, or to account management,
 * which for some account types first requires scanning a tag that the server must accept.
 */
using FFImageLoading.Forms;
using GalteVio.Views.AboutUs;
using GalteVio.Views.Account;
using GalteVio.Views.RFIDResult;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DateTime = System.DateTime;
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Services;
using FFImageLoading;
using GalteVio.Common.Utils;
using GalteVio.Common.Bussiness;
using GalteVio.ViewModels.Home;
using GalteVio.Service.Implement;
using GalteVio.Enums;
using GalteVio.Models.Account;

namespace GalteVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Shared by the tap handlers; RequestHanhTrinh returns a success flag and fills its
        /// response model through a ref parameter.
        /// </summary>
        public Request request = new Request();
        /// <summary>
        /// Set once in the constructor (slide-from-right on Android, default elsewhere) and passed
        /// to every page Transition call, so all navigation from here looks the same.
        /// </summary>
        public EnumList.TransitionType transitionType;
        public VMHome PageViewModel;
        public MainPage()
        {
            // InitializeComponent must run before BindingContext is set and before any named
            // element (ContentMain, textLogo, lblVersion) is touched.
            PageViewModel = new VMHome();
            InitializeComponent();
            BindingContext = PageViewModel;
            PageViewModel.IsVisibleDangXuat();
            NFCHandlerInitialize();

            // The callback returns false, so the timer fires exactly once, 500 ms after
            // construction; the delay lets layout measure the labels whose widths
            // CreateAnimationText uses as end points.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CreateAnimationText();
                });
                return false;
            });
            // Only iOS screens taller than 800 and shorter than 1000 units get 15 units of bottom
            // padding; a height of 896 qualifies, 1024 does not.
            if ((Xamarin.Essentials.DeviceInfo.Platform.ToString() == "iOS") && (App.ScreenHeight > 800) && (App.ScreenHeight < 1000))
            {
                ContentMain.Padding = new Thickness(0, 0, 0, 15);
            }
            transitionType =
                Xamarin.Essentials.DeviceInfo.Platform.ToString() == "Android" ?
             Enums.EnumList.TransitionType.SlideFromRight : Enums.EnumList.TransitionType.Default;
            // When the logo text fills the screen it is requested at 70% of screen width, and
            // imgDataFlow is scaled by the ratio of textLogo.Width read afterwards to the width
            // recorded before the request.
            if (textLogo.Width >= App.ScreenWidth)
            {
                var sizeRoot = textLogo.Width;
                textLogo.WidthRequest = (App.ScreenWidth * 0.7);
                imgDataFlow.Scale = (textLogo.Width / sizeRoot);
            }

            // Android shows the version string first and the build string second; other platforms
            // put the two values in the opposite slots.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                lblVersion.Text = $"v{AppInfo.VersionString} build {AppInfo.BuildString}";
            }
            else
            {
                lblVersion.Text = $"v{AppInfo.BuildString} build {AppInfo.VersionString}";
            }
            // Not awaited, so the constructor returns while the busy popup, domain fetch and
            // update check carry on.
            GetDomain();
        }

        protected override void OnAppearing()
        {
            // Scale does not change the measured Width, so this check gives the same answer on
            // every appearance and simply sets 0.8 again.
            if (MainLogoContainer.Width >= App.ScreenWidth)
            {
                MainLogoContainer.Scale = 0.8;
            }

            base.OnAppearing();
        }

        /// <summary>
        /// The server check runs on the thread pool; only popup creation is marshalled to the main
        /// thread. A None status shows nothing.
        /// </summary>
        private async Task CheckAppUpdate()
        {
            await Task.Run(async () =>
            {
                var checkUpdate = await CommonMethods.CheckUpdate();
                var statusUpdate = checkUpdate.statusUpdate;
                var serverVersion = checkUpdate.serverVersion;
                var updateInfo = checkUpdate.updateInfo;
                if (statusUpdate != EnumList.UpdateStatusEnums.None)
                {
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        Action openStore = () => Launcher.TryOpenAsync("https://play.google.com/store/apps/details?id=com.galtevio");
                        switch (statusUpdate)
                        {
                            case EnumList.UpdateStatusEnums.Optional:
                                // "Later" stores the server version as skipped, so the same
                                // optional version is not offered again.
                                new CustomAlerPopPopup("Thông báo",
                                    string.IsNullOrEmpty(updateInfo) ? "Đã có phiên bản mới trên kho ứng dụng!" : updateInfo,
                                    "Để sau", "Cập nhật", openStore, () => CommonMethods.SetSkipAppVersion(serverVersion));
                                break;
                            // A required update offers a single button that opens the store, with
                            // no dismiss action that records a skipped version.
                            case EnumList.UpdateStatusEnums.Required:
                                new CustomAlerPopPopup("Thông báo",
                                    string.IsNullOrEmpty(updateInfo) ? "Đã có phiên bản mới trên kho ứng dụng, vui lòng cập trước khi sử dụng!" : updateInfo,
                                    "Cập nhật", openStore);
                                break;
                        }
                    });
                }
            });
        }

        /// <summary>
        /// The steps run in sequence: push the busy popup, fetch the domains in the background,
        /// remove the popup on the main thread, and only then check for updates.
        /// </summary>
        private async Task GetDomain()
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            await popupBusy.PushOneRgPopup(true);
            await Task.Run(async () =>
            {
                // The bases must be known before the update check, which calls the server through them.
                await CommonMethods.GetApiURLDomainFromServer();
            });
            await Device.InvokeOnMainThreadAsync(() => popupBusy.RemoveRgPopup(true));
            await CheckAppUpdate();
        }

        private void CreateAnimationText()
        {
            // lblProduct slides from the right screen edge to fully off the left: with a 400-wide
            // screen and a 120-wide label, TranslationX goes from 400 to -120.
            Animation sloganleftToRight = new Animation((d) =>
                {
                    lblProduct.TranslationX = d;
                }, App.ScreenWidth,
                0 - lblProduct.Width);

            // lblData travels the same way as lblProduct, from the right edge to its own negative
            // width.
            Animation slogantrightToleft = new Animation((d) =>
            {
                lblData.TranslationX = d;
            }, App.ScreenWidth, 0 - lblData.Width);

            // Within the 6000 ms cycle this runs from 1500 ms to 4200 ms (0.25–0.7), growing
            // lblParallel from scale 0 to 8, then setting 1.5 when it finishes.
            Animation fadeIn = new Animation((d) =>
            {
                lblParallel.Scale = d;
            }, 0, 8, null, () =>
            {
                lblParallel.Scale = 1.5;
            });


            // Over the same window this holds lblParallel's opacity at 1 and sets it to 0 when the
            // child finishes.
            Animation fadeOut = new Animation((d) =>
            {
                lblParallel.Opacity = 1;
            }, 2, 8, null, () =>
            {
                lblParallel.Opacity = 0;
            });

            Animation weatherAnimation = new Animation();
            weatherAnimation.Add(0, 1, sloganleftToRight);
            weatherAnimation.Add(0, 1, slogantrightToleft);
            weatherAnimation.Add(0.25, 0.7, fadeIn);
            weatherAnimation.Add(0.25, 0.7, fadeOut);
            // Ticks every 16 ms over a 6000 ms cycle and repeats indefinitely; the name
            // "sloganAnimation" is the handle that AbortAnimation on this page would need.
            weatherAnimation.Commit(this, "sloganAnimation", 16, 6000,
                repeat: () => true);

            Animation animation = new Animation();

            Animation scaleOut = new Animation((d) =>
            {
                scanButton.Scale = d;
            }, 1, 0.9);

            Animation scaleIn = new Animation((d) =>
            {
                scanButton.Scale = d;
            }, 0.9, 1);

            // With a 1500 ms length, the scan button shrinks to 0.9 over the first 750 ms and
            // grows back over the next 750 ms.
            animation.Add(0, 0.5, scaleOut);
            animation.Add(0.5, 1, scaleIn);

            animation.Commit(this, "logoButtonAnimation", 16, 1500,
                                finished: (v, c) =>
                                {
                                    scanButton.Scale = 1;
                                },
                                repeat: () => true);

            Animation imgDataFlowAnimation = new Animation();
            Animation scaleOut2 = new Animation((d) =>
            {
                imgDataFlow.Opacity = d;
            }, 1, 0.1);

            Animation scaleIn2 = new Animation((d) =>
            {
                imgDataFlow.Opacity = d;
            }, 0.1, 1);

            // Fades imgDataFlow down to 0.1 over the first 1050 ms (70% of 1500 ms) and back to
            // full opacity over the last 450 ms.
            imgDataFlowAnimation.Add(0, 0.7, scaleOut2);
            imgDataFlowAnimation.Add(0.7, 1, scaleIn2);

            imgDataFlowAnimation.Commit(this, "dataFlowAnimation", 16, 1500,
                                finished: (v, c) =>
                                {
                                    imgDataFlow.Opacity = 1;
                                },
                                repeat: () => true);

            Animation scaleOut3 = new Animation((d) =>
            {
                AlerContent.TranslationY = d;
            }, -10, 0);

            Animation scaleIn3 = new Animation((d) =>
            {
                AlerContent.TranslationY = d;
            }, 0, -10);

            // The AlerContent bob between 0 and -10 is added to the same parent object already
            // committed as the scan button pulse, then committed again under a second name.
            animation.Add(0, 0.5, scaleIn3);
            animation.Add(0.5, 1, scaleOut3);

            animation.Commit(this, "Alernimation", 16, 1500,
                                finished: (v, c) =>
                                {
                                    scanButton.Scale = 1;
                                },
                                repeat: () => true);
        }

        #region Bottom content
        private void BvAboutUs_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Opens SelectPage using the platform-specific transition chosen in the constructor.
            new SelectPage().Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
        }

        private void BvMore_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Signed-out users go to login; signed-in users go to account management, possibly
            // after a tag scan.
            if (Setting.Instance.IsSignIn)
            {
                // ForType is read from persisted application properties; values above 1 require a
                // scanned tag before account management opens.
                if (int.Parse(Application.Current.Properties["ForType"]?.ToString()) > 1)
                {
                    HFRFIDResultPage hFRFIDResultPage = new HFRFIDResultPage("Vui lòng đặt thiết bị gần tem kho bạn muốn thực hiện!", "");
                    Application.Current.MainPage.Navigation.PushModalAsync(hFRFIDResultPage);
                    // The handler is attached after the modal is pushed and runs each time the
                    // page raises a result; an empty result is ignored.
                    hFRFIDResultPage.ResultEvent += async (s, ev) =>
                    {
                        if (!string.IsNullOrEmpty(ev.ToString()))
                        {
                            BusyPopupPage popupBusy = new BusyPopupPage();
                            await PopupNavigation.Instance.PushAsync(popupBusy);

                            await Task.Run(async () =>
                            {
                                MAuthenticationTruepoint_RS Model = new MAuthenticationTruepoint_RS();
                                // The request call is synchronous inside Task.Run; navigation
                                // needs both its returned flag and Model.isSuccess, otherwise
                                // Model.message is shown.
                                var rs = request.RequestHanhTrinh<MAuthenticationTruepoint_RS, MAuthenticationTruepoint_RQ>
                            (ref Model, "/api/TrueData/AuthenticationTruepoint", new MAuthenticationTruepoint_RQ()
                            {
                                GuidUser = Application.Current.Properties["Id"]?.ToString(),
                                ForManager = Application.Current.Properties["ForManager"]?.ToString(),
                                Rfid = ev.ToString()
                            });

                                // The busy popup is removed from the background task before the
                                // outcome is handled on the main thread.
                                await PopupNavigation.Instance.RemovePageAsync(popupBusy);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (rs && Model.isSuccess)
                                    {
                                        // The scanning modal is popped first, so going back from
                                        // ManagerAccountPage returns to this page rather than to
                                        // the scanner.
                                        await Navigation.PopModalAsync();
                                        new ManagerAccountPage(ev.ToString(), int.Parse(Application.Current.Properties["ForType"]?.ToString())).Transition(
              Application.Current.MainPage as TransitionNavigationPage, transitionType);

                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Thông báo", Model.message, "Đóng");
                                    }
                                });
                            });
                        }
                    };
                }
                else
                {
                    // Types 1 and below open account management with no scanned value.
                    new ManagerAccountPage(null, int.Parse(Application.Current.Properties["ForType"]?.ToString())).Transition(
              Application.Current.MainPage as TransitionNavigationPage, transitionType);
                }
            }
            else
            {
                new LoginPage().Transition(
                    Application.Current.MainPage as TransitionNavigationPage, transitionType);
            }
        }

        private void NFCHandlerInitialize()
        {
            // These subscriptions to the CrossNFC singleton are attached from the constructor, so
            // every MainPage instance adds its own handlers.
            Plugin.NFC.CrossNFC.Current.OnNfcStatusChanged += Current_OnNfcStatusChanged;
            Plugin.NFC.CrossNFC.Current.OnMessageReceived += Current_OnMessageReceived;
            Plugin.NFC.CrossNFC.Current.OnMessagePublished += Current_OnMessagePublished;
        }

        private  void Current_OnNfcStatusChanged(bool isEnabled)
        {
            // Runs the shared NFC validation on every status change, whether NFC was enabled or
            // disabled.
            CommonMethods.ValidateNFC();

        }

        private void Current_OnMessagePublished(Plugin.NFC.ITagInfo tagInfo)
        {
            var records = tagInfo.Records;
        }
        #endregion
    }
}
