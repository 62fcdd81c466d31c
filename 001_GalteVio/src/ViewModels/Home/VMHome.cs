/*
 * Drives the home page: language switching, a bottom-right button whose label and action depend on
 * sign-in state, and sign-out. The label and sign-out visibility read
 * Application.Current.Properties["is_sign_in"], while the button action reads
 * Setting.Instance.IsSignIn, and sign-out clears both. The extended-feature path uses "ForType",
 * "ForGroup", "IsAdmin" and the cached Setting.Instance.CurrentTruePoint to decide whether an RFID
 * scan must be authenticated against the server before ManagerAccountPage opens. Navigation goes
 * through TransitionNavigationPageExtension with a transition chosen per platform.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using static GalteVio.Enums.EnumList;
using GalteVio.Models.Account;
using GalteVio.Resources.Language;
using GalteVio.Service.Implement;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.Account;
using GalteVio.Views.PopupView;
using GalteVio.Views.RFIDResult;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Home
{
    public class VMHome : BindingExtent
    {
        /// <summary>
        /// Each name is a function, so it is evaluated in whatever culture is current when read. A
        /// null culture code stands for the system option. The list feeds both the action sheet and
        /// the current-language lookup.
        /// </summary>
        private List<(Func<string> localizedName, string? cultureCode)> languageMapping = new()
        {
            (() => AppResources.System, null),
            (() => AppResources.English, "en"),
            (() => AppResources.Vietnamese, "vi"),
        };
        
       

        /// <summary>
        /// Android slides right-to-left and every other platform bottom-to-top; the value is fixed
        /// when the view model is built.
        /// </summary>
        private TransitionType transitionType = Device.RuntimePlatform == "Android" ? TransitionType.RightToLeft: TransitionType.BottomToTop;

        public VMHome()
        {
           

            // LocalizedString calls GetCurrentLanguageName again when the
            // LocalizationResourceManager culture changes, so bound labels update.
            CurrentLanguage = new LocalizedString(GetCurrentLanguageName);
            BottomRightButtonCommand = new Command(BottomRightButtonAction);
            ChangeLanguageCommand = new AsyncCommand(ChangeLanguageAction);
            SignOutCommand = new Command(SignOutAction);
        }
        public LocalizedString CurrentLanguage { get; }

        /// <summary>
        /// Recomputed on every read, so callers raise OnPropertyChanged by name after sign-out, a
        /// language change or a visibility refresh. Requires "is_sign_in" to exist and hold a bool;
        /// the chosen key is then translated.
        /// </summary>
        public string BottomButtonRightText
        {
            get
            {
                string _strVariable = "";
                if ((bool)(Application.Current.Properties["is_sign_in"]))
                {
                    _strVariable = "Extendedfunction";
                }
                else
                {
                    _strVariable = "SignIn";
                }
                return App.translateMarkup.GetTranslate(_strVariable);
            }
        }
        #region properties
        private string _bottomButtonRightText;
        private bool _isVisibleSignOutButton;

        public bool IsVisibleSignOutButton { get
            {
                return _isVisibleSignOutButton;
            }
            set
            {
                SetProperty(ref _isVisibleSignOutButton, value);
            }
        }
        public ICommand ChangeLanguageCommand { get; }
        public ICommand BottomRightButtonCommand { get; set; }
        public ICommand SignOutCommand { get; set; }
        public void BottomRightButtonAction()
        {
            // Branches on Setting.Instance.IsSignIn, not on the property the label uses, so the
            // two must be kept in agreement.
            if (Setting.Instance.IsSignIn)
            {
                AccessMoreFeature();

            }
            else
            {
                SignIn();
            }
        }




        private void SignOutAction()
        {
            // Nothing happens when the key is absent, so no alert is shown in that case.
            if (Application.Current.Properties.ContainsKey("is_sign_in"))
            {
                Application.Current.Properties["is_sign_in"] = false;
                Setting.Instance.IsSignIn = false;
                // The save is not awaited, so the UI updates below can run before it finishes.
                _ = Application.Current.SavePropertiesAsync();


                // Clearing the cached true point makes AccessMoreFeature ask non-exempt users for
                // a new scan.
                Setting.Instance.CurrentTruePoint = null;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsVisibleDangXuat();
                    Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("SignOutSuccessful"), App.translateMarkup.GetTranslate("CloseButton"));
                    OnPropertyChanged("BottomButtonRightText");
                });

            }
        }

        // COMMANDS
        

        private async Task ChangeLanguageAction()
        {
            // The sheet lists the names in the current culture; a null result leaves culture and
            // settings unchanged.
            var selectedName = await Application.Current.MainPage.DisplayActionSheet("", null, null, languageMapping.Select(m => m.localizedName()).ToArray());
            if (selectedName is null)
                return;

            // Matches the chosen text against names evaluated again in the same culture. For
            // example, picking the English entry yields "en". Single throws if no name or more
            // than one name matches.
            var cultureCode = languageMapping.Single(m => m.localizedName() == selectedName).cultureCode;
            // The system option, code null, falls back to CultureInfo.CurrentCulture.
            LocalizationResourceManager.Current.CurrentCulture = cultureCode == null ? CultureInfo.CurrentCulture : new CultureInfo(cultureCode);

            if (Application.Current.Properties.ContainsKey("Language"))
            {
                // The system option stores null under "Language".
                Application.Current.Properties["Language"] = cultureCode;
            }
            else
            {
                Application.Current.Properties.Add("Language", cultureCode);
            }
            await Application.Current.SavePropertiesAsync();
            OnPropertyChanged("BottomButtonRightText");
        }
        #endregion
        private string GetCurrentLanguageName()
        {
            // Compares the current culture's two-letter code with the mapping codes. For "vi-VN"
            // this gives "vi" and the Vietnamese name. For "fr-FR" nothing matches, so
            // SingleOrDefault returns a default tuple whose function is null, and the culture's
            // DisplayName is returned. The system entry has a null code and so is never matched
            // here.
            return
                languageMapping
                    .SingleOrDefault(m => m.cultureCode == LocalizationResourceManager.Current.CurrentCulture.TwoLetterISOLanguageName)
                    .localizedName?.Invoke()
                     ?? LocalizationResourceManager.Current.CurrentCulture.DisplayName;
        }
        #region methods
        public void IsVisibleDangXuat()
        {
            if (Application.Current.Properties.ContainsKey("is_sign_in"))
            {
                // When the key exists, visibility is set later on the main thread, so the
                // notification below can be raised before the new value lands.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsVisibleSignOutButton = (bool)(Application.Current.Properties["is_sign_in"]);
                });

            }
            else
            {
                // Without the key, visibility is cleared directly on the calling thread.
                IsVisibleSignOutButton = false;
            }
            OnPropertyChanged("BottomButtonRightText");
        }


        private void SignIn()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Opens LoginPage using the platform transition chosen at construction.
                TransitionNavigationPageExtension.Transition(new GalteVio.Views.Account.LoginPage(), Application.Current.MainPage as TransitionNavigationPage, transitionType);
            });
        }

        private void AccessMoreFeature()
        {
            // Defaults are an empty group and type "-1", so absent keys lead to the plain branch
            // below. A stored non-numeric ForType makes int.Parse throw.
            var groupName = "";
            var forType = "-1";
            if(Application.Current.Properties.ContainsKey("ForGroup"))
            {
                groupName = Application.Current.Properties["ForGroup"].ToString();
            }
            if(Application.Current.Properties.ContainsKey("ForType"))
            {
                forType = Application.Current.Properties["ForType"].ToString();
            }
            if (int.Parse(forType)  == 1)
            {
                // A scan is required only when ForType is 1, the user is not admin, the group is
                // not one of the three listed groups, and no true point is cached. "IsAdmin" must
                // exist and hold a bool.
                if ((!(bool)Application.Current.Properties["IsAdmin"])
                    && groupName != UserGroupEnums.NhaUngDung.GetDescription()
                    && groupName != UserGroupEnums.CongTacVien.GetDescription()
                    && groupName != UserGroupEnums.ACT.GetDescription()
                    && Setting.Instance.CurrentTruePoint == null)
                {
                    var rootRFID = new HFRFIDResultPage(App.translateMarkup.GetTranslate("HowToScanTruePointByNFC"),"");
                    // The handler attached to the scan page's ResultEvent treats the event value's
                    // text as the scanned RFID; an empty value is ignored.
                    rootRFID.ResultEvent += async (s, ev) =>
                    {
                        if (!string.IsNullOrEmpty(ev.ToString()))
                        {
                            BusyPopupPage popupBusy = new BusyPopupPage();
                            await PopupNavigation.Instance.PushAsync(popupBusy);

                            // The request fills Model through ref and returns a bool, so it is run
                            // inside Task.Run to keep the blocking call off the UI thread.
                            await Task.Run(async () =>
                            {
                                string strGuid = null;
                                // GuidUser stays null when "Id" is missing.
                                if (Application.Current.Properties.ContainsKey("Id"))
                                {
                                    strGuid = Application.Current.Properties["Id"].ToString();
                                }
                                MAuthenticationTruepoint_RS Model = new MAuthenticationTruepoint_RS();
                                var rs = request.RequestHanhTrinh<MAuthenticationTruepoint_RS, MAuthenticationTruepoint_RQ>(ref Model, "/api/TrueData/AuthenticationTruepoint", new MAuthenticationTruepoint_RQ() { GuidUser = strGuid, Rfid = ev.ToString(), ForManager = Application.Current.Properties["ForManager"]?.ToString() });

                                // The busy popup is removed before the result is shown, whether or
                                // not the request succeeded.
                                await PopupNavigation.Instance.RemovePageAsync(popupBusy);

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    // Success needs a true return, isSuccess and at least one
                                    // item. The first item is cached so later calls skip the scan,
                                    // the modal scan page is popped, and the manager page opens
                                    // with the scanned RFID. On failure the server message is
                                    // shown and the scan page stays open.
                                    if (rs == true && Model.isSuccess == true && Model.Data != null && Model.Data.Count > 0)
                                    {
                                        Setting.Instance.CurrentTruePoint = Model.Data[0];
                                        await Application.Current.MainPage.Navigation.PopModalAsync();
                                        TransitionNavigationPageExtension.Transition(new ManagerAccountPage(ev.ToString(), int.Parse(forType)), Application.Current.MainPage as TransitionNavigationPage, transitionType);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                                    }
                                });
                            });
                        }
                    };    
                    // The scan page is pushed modally only after its handler is attached; the push
                    // is not awaited.
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        Application.Current.MainPage.Navigation.PushModalAsync(rootRFID);
                    });

                }
                else
                {
                    // Used when the user is exempt or a true point is cached. The RFID is null
                    // when nothing is cached, and ForType is read and parsed again from the
                    // properties.
                    string rfid = Setting.Instance.CurrentTruePoint?.RFID;
                    ManagerAccountPage _managerAccountPage = new ManagerAccountPage(rfid, int.Parse(Application.Current.Properties["ForType"]?.ToString()));
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        TransitionNavigationPageExtension.Transition(_managerAccountPage, Application.Current.MainPage as TransitionNavigationPage, transitionType);
                    });
                }
            }
            else
            {
                // Every ForType other than 1, including the default -1, opens the manager page
                // with no RFID.
                ManagerAccountPage _managerAccountPage = new ManagerAccountPage(null, int.Parse(forType));
                Device.InvokeOnMainThreadAsync(() =>
                {
                    TransitionNavigationPageExtension.Transition(_managerAccountPage, Application.Current.MainPage as TransitionNavigationPage, transitionType);
                });
            }
        }
        #endregion
    }
}
