/*
 * Builds a list of feature entries from the role IDs the server returns for the signed-in user,
 * and opens the matching page when an entry is tapped. The constructor reads user data from
 * Application.Current.Properties and starts LoadFunctionUser, which takes the admin path or the
 * user path. Either path fills List on the main thread and then moves MainState from Loading to
 * Success. ClickPageAction switches on the tapped entry's ID. Features that need a current true
 * point go through FeatureTapped, which asks for an NFC scan first when
 * Setting.Instance.CurrentTruePoint is null. ChangeTruePointAction lets the user replace that
 * shared true point at any time.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.Account;
using GalteVio.Service.Implement;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.ACTCard;
using GalteVio.Views.ACTCard.ACTCardProviding;
using GalteVio.Views.Account;
using GalteVio.Views.PopupView;
using GalteVio.Views.ProductTracking;
using GalteVio.Views.ProductTracking.ComboPacking;
using GalteVio.Views.Report;
using Rg.Plugins.Popup.Services;
using static GalteVio.Common.Utils.ExtensionMethods;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GalteVio.Models.ProductDataTracking;
using GalteVio.Views.RFID;
using GalteVio.Views.RFIDResult;

namespace GalteVio.ViewModels.Account
{
    /// <summary>
    /// Raises change notifications through OnPropertyChanged and SetProperty, so every bound
    /// property below follows its value.
    /// </summary>
    public class VMManagerAccount : BindingExtent
    {
        #region Khởi tạo dữ liệu
        /// <summary>
        /// Backing field for MainState. The constructor sets it to Loading, and only the two role
        /// loaders set it to Success, once List holds its entries.
        /// </summary>
        private LayoutState mainState;
        public LayoutState MainState
        {
            get { return mainState; }
            // Raises the change notification on every assignment.
            set
            {
                mainState = value;
                OnPropertyChanged(nameof(MainState));
            }
        }

        /// <summary>
        /// RFIDkho is kept for the user path, where it is copied into RFIDStore on several entries.
        /// dinhDanh is passed only to the admin path, where it becomes FuctionService on some
        /// entries.
        /// </summary>
        public VMManagerAccount(string RFIDkho, int dinhDanh)
        {
            _RFIDkho = RFIDkho;
            // HoDem and Ten must both be present, because the Properties indexer is read without
            // ContainsKey and ToString is called without a null check. The two parts are joined
            // with one space, so "A" and "B" give "A B".
            NameUser = Application.Current.Properties["HoDem"].ToString() + " " + Application.Current.Properties["Ten"].ToString();
            // This is null when Setting.Instance has no current true point, because the
            // null-conditional stops at CurrentTruePoint.
            CurrentTruePointName = Setting.Instance.CurrentTruePoint?.DinhDanh;
            // The collection is created before LoadFunctionUser runs, because both role loaders
            // add their entries to this instance rather than assigning a new one.
            _list = new System.Collections.ObjectModel.ObservableCollection<MRoleGroupUser>();
            // The view starts in the loading state and leaves it only when a role loader finishes
            // on the main thread.
            MainState = LayoutState.Loading;

            // The command passes the tapped MRoleGroupUser as its parameter and awaits
            // ClickPageAction for it.
            ClickPage = new AsyncCommand<MRoleGroupUser>(ClickPageAction);
            // Bound to the control that lets the user scan a different true point without opening
            // a feature.
            ChangeTruePointCommand = new Command(ChangeTruePointAction);

            // Both role paths load the list on a worker thread, so the constructor returns before
            // the list is filled.
            LoadFunctionUser(dinhDanh);

            // Visibility is the negation of IsEmptyOrWhiteSpaceOrNull applied to the name read
            // above. After a successful scan, ChangeTruePointAction and FeatureTapped set it to
            // true directly.
            IsCurrentTruePointNameVisible = !CurrentTruePointName.IsEmptyOrWhiteSpaceOrNull();

            // Pages opened with the Transition extension slide in on Android and fade in on every
            // other platform. Pages opened with Navigation.PushAsync do not use this value.
            transitionType = Device.RuntimePlatform == Device.Android ? EnumList.TransitionType.Slide : EnumList.TransitionType.Fade;
        }

        /// <summary>
        /// Value passed to the constructor as RFIDkho. On the user path it is copied into RFIDStore
        /// of entries 23, 24, 25, 26 and 33.
        /// </summary>
        private string _RFIDkho;
        private EnumList.TransitionType transitionType;
        private string _nameUser;

        /// <summary>
        /// Set once in the constructor from the HoDem and Ten properties.
        /// </summary>
        public string NameUser
        {
            get { return _nameUser; }
            set
            {
                _nameUser = value;
                OnPropertyChanged(nameof(NameUser));
            }
        }
        private string _currentTruePointName;

        /// <summary>
        /// Shows DinhDanh of the current true point. It is refreshed each time a scan stores a new
        /// Setting.Instance.CurrentTruePoint.
        /// </summary>
        public string CurrentTruePointName
        {
            get => _currentTruePointName;
            set => SetProperty(ref _currentTruePointName, value);
        }

        private bool _isCurrentTruePointNameVisible;

        /// <summary>
        /// Starts from the constructor check and is afterwards only ever set to true; nothing in
        /// this class hides it again.
        /// </summary>
        public bool IsCurrentTruePointNameVisible
        {
            get => _isCurrentTruePointNameVisible;
            set => SetProperty(ref _isCurrentTruePointNameVisible, value);
        }


        private System.Collections.ObjectModel.ObservableCollection<MRoleGroupUser> _list;
        /// <summary>
        /// Bound list of menu entries, filled item by item on the main thread, so each Add raises
        /// its own collection change. In both loaders the change-password entry with ID 9999 is
        /// added after the role entries, so it ends the list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MRoleGroupUser> List
        {
            get => _list;
            set => SetProperty(ref _list, value);
        }
        #endregion

        #region Command
        /// <summary>
        /// Maps the tapped entry's ID to a page; a null entry is ignored, and IDs without a case
        /// reach default and do nothing. Some cases push with Navigation.PushAsync, others use the
        /// Transition extension with transitionType. Some require CommonMethods.ValidateNFC to
        /// return true, and some require a current true point through FeatureTapped.
        /// </summary>
        private async Task ClickPageAction(MRoleGroupUser mGate)
        {
            // Exceptions raised in the awaited branches end in the empty catch below, so the menu
            // stays as it is and no message is shown.
            try
            {
                if (mGate != null)
                {
                    switch (mGate.ID)
                    {
                        // 9999 is the change-password entry that both loaders append. It needs
                        // neither an NFC check nor a true point.
                        case 9999:
                            ChangePasswordPage changePassword = new ChangePasswordPage();
                            // A plain navigation push onto the main page's stack, without the
                            // transition animation.
                            await Application.Current.MainPage.Navigation.PushAsync(changePassword);
                            break;
                        case 18:
                            CreateLLUserPage LLUser = new CreateLLUserPage();
                            await Application.Current.MainPage.Navigation.PushAsync(LLUser);
                            break;
                        // Entries 19, 17, 22, 31 and 34001 open their page only when ValidateNFC
                        // returns true. When it returns false, nothing is pushed from here.
                        case 19:
                            if (CommonMethods.ValidateNFC())
                            {
                                ActivatedTruePointPage ActivatedTruePoint = new ActivatedTruePointPage();
                                await Application.Current.MainPage.Navigation.PushAsync(ActivatedTruePoint);
                            }
                            break;
                        case 20:
                            LLUserManagerPage ListLLUsePage = new LLUserManagerPage();
                            await Application.Current.MainPage.Navigation.PushAsync(ListLLUsePage);
                            break;
                        case 17:
                            if (CommonMethods.ValidateNFC())
                            {
                                WriteRFIDIntoDatabasePage writeRFIDIntoDatabasePage = new WriteRFIDIntoDatabasePage();
                                await Application.Current.MainPage.Navigation.PushAsync(writeRFIDIntoDatabasePage);
                            }
                            break;
                        case 22:
                            if (CommonMethods.ValidateNFC())
                            {
                                SUTruePointSettingPage sUTruePointSettingPage = new SUTruePointSettingPage();
                                await Application.Current.MainPage.Navigation.PushAsync(sUTruePointSettingPage);
                            }
                            break;
                        case 31:
                            if (CommonMethods.ValidateNFC())
                            {
                                CollaboratorTruePointSettingPage pointSettingPage = new CollaboratorTruePointSettingPage();
                                await Application.Current.MainPage.Navigation.PushAsync(pointSettingPage);
                            }
                            break;
                        // FeatureTapped is async void and is not awaited, so the break runs at
                        // once. The page may open later, after the user has scanned a true point.
                        case 26:
                           FeatureTapped(() =>
                            {
                                ActivatedInsurancePage activatedInsurancePage = new ActivatedInsurancePage();
                                // The page is opened on Application.Current.MainPage cast to
                                // TransitionNavigationPage, using the platform-dependent
                                // transition chosen in the constructor.
                                activatedInsurancePage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            });
                            break;
                        // Same true-point gate as entry 26. Only the page created inside the
                        // callback differs.
                        case 24:
                            FeatureTapped(() =>
                            {
                                OutputWarehousePage outputWarehousePage = new OutputWarehousePage();
                                outputWarehousePage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            });
                            break;
                        // Same gate; the producing page opens only after a true point is set.
                        case 28:
                            FeatureTapped(() =>
                            {
                                ProducingWarehousePage producingWarehousePage = new ProducingWarehousePage();
                                producingWarehousePage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            });
                            break;
                        // Same gate for the input page.
                        case 23:
                            FeatureTapped(() =>
                            {
                                InputWarehousePage inputWarehousePage = new InputWarehousePage();
                                inputWarehousePage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            });
                            break;
                        // Opens a choice popup. The chosen value arrives later through
                        // SelectButton_SelectButton, which picks the next page.
                        case 25:
                            FeatureTapped(async () =>
                             {
                                 SelectButtonPopup popupSelectButton = new SelectButtonPopup();
                                 // Each tap creates a new popup and attaches the handler to that
                                 // instance only.
                                 popupSelectButton.SelectButton += SelectButton_SelectButton;
                                 // The popup is shown only after a true point exists, because this
                                 // lambda is the FeatureTapped callback.
                                 await popupSelectButton.PushOneRgPopup(true);
                             });
                            break;
                        // Asks for confirmation first. The second callback is empty, so declining
                        // only closes the dialog.
                        case 29:
                            await Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxPrompt"),
                            App.translateMarkup.GetTranslate("ConfirmPackingCompleteMessage"),
                            App.translateMarkup.GetTranslate("ConfirmButton"), App.translateMarkup.GetTranslate("NoButton"),
                            async () =>
                            {
                                // The busy popup stays up until the request below has finished,
                                // whatever the result.
                                var busyPopup = new BusyPopupPage();
                                await busyPopup.PushOneRgPopup(true);

                                // The request call blocks, so it runs on a worker thread. Alerts
                                // raised inside are sent back to the UI through
                                // BeginInvokeOnMainThread.
                                await Task.Run(() =>
                                {

                                    // These values are read with ?.ToString(), so a null stored
                                    // value becomes a null request field. A key that is absent
                                    // still throws from the dictionary indexer.
                                    string forManagerUser = Application.Current.Properties["ForManager"]?.ToString();
                                    string guidUser = Application.Current.Properties["Id"]?.ToString();

                                    MBase Model = new MBase();
                                    // Success needs both a true return from
                                    // request.RequestHanhTrinh and isSuccess on the filled Model.
                                    // TruePoint is sent as null when no true point is set.
                                    if (request.RequestHanhTrinh(ref Model, "/api/TrueData/XacNhanHoanThanhDongGoi",
                                            new MProducingWarehouse_RQ
                                            {
                                                TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                                                GuidUser = guidUser,
                                                forManagerUser = forManagerUser
                                            })
                                        && Model.isSuccess)
                                    {
                                        // The success text comes from the translation keys, not
                                        // from the server.
                                        Device.BeginInvokeOnMainThread(() =>
                                            Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("PackingCompleteMessage"), App.translateMarkup.GetTranslate("CloseButton"))
                                        );
                                    }
                                    else
                                    {
                                        // On any failure the alert shows Model.message as filled
                                        // by the request.
                                        Device.BeginInvokeOnMainThread(() =>
                                            Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"))
                                        );
                                    }
                                });

                                // Removed once Task.Run completes, that is, after the alert has
                                // been queued on the main thread, not after the user closes it.
                                await busyPopup.RemoveRgPopup(true);
                            },
                            () => { }
                            );
                            break;
                        case 27:
                            FeatureTapped(() =>
                            {
                                WriteInitialDataPage writeInitialDataPage = new WriteInitialDataPage();
                                writeInitialDataPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            });
                            break;
                        // ForGroup and ForType default to empty strings when their keys are
                        // absent, so a user without a stored group takes the FeatureTapped path
                        // below.
                        case 33:
                            string ForGroup = "";
                            string ForType = "";
                            if (Application.Current.Properties.ContainsKey("ForGroup"))
                            {
                                ForGroup = Application.Current.Properties["ForGroup"].ToString();
                            }
                            if (Application.Current.Properties.ContainsKey("ForType"))
                            {
                                ForType = Application.Current.Properties["ForType"].ToString();
                            }
                            // Users whose ForGroup equals the description of
                            // UserGroupEnums.NhaUngDung open the report at once, with no
                            // true-point check.
                            if (ForGroup == EnumList.UserGroupEnums.NhaUngDung.GetDescription())
                            {

                                StoreQuantityReportPage storeQuantityReportPage = new StoreQuantityReportPage();
                                storeQuantityReportPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                                // This break leaves the switch, so the FeatureTapped call below
                                // runs only for the other groups.
                                break;
                            }

                            // Every other group reaches the same report page only after a current
                            // true point is available.
                            FeatureTapped(() =>
                            {
                                StoreQuantityReportPage storeQuantityReportPage = new StoreQuantityReportPage();
                                storeQuantityReportPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            });

                            break;
                        // 34001 and 34002 come from role 34, which both loaders expand into these
                        // two entries. 34002 opens the card list with no NFC or true-point check.
                        case 34002:
                            ACTCardListPage acTCardListPage = new ACTCardListPage();
                            acTCardListPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            break;
                        case 34001:
                            if (CommonMethods.ValidateNFC())
                            {
                                // Unlike the list page, the first providing step is opened only
                                // after ValidateNFC returns true.
                                ACTCardProvidingStep1Page acTCardProvidingStep = new ACTCardProvidingStep1Page();
                                acTCardProvidingStep.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Trả về event chọn thùng or lốc
        /// </summary>
        /// <param name="sender">Kiểu View</param>
        /// <param name="e">Event</param>
        private void SelectButton_SelectButton(object sender, int e)
        {
            // The popup reports an int. The value 9 opens PackingProductPage with that value cast
            // to ChucNangXacNhanEnums; any other value opens BoxPack_SelectProductNamePage.
            if (e == 9)
            {
                PackingProductPage packingProductPage = new PackingProductPage((EnumList.ChucNangXacNhanEnums)e);
                packingProductPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
            }
            else
            {
                BoxPack_SelectProductNamePage comboPackingPage = new BoxPack_SelectProductNamePage();
                comboPackingPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
            }
        }

        /// <summary>
        /// Opens the NFC scan page modally. When the page reports a non-empty value, the server is
        /// asked to authenticate it as a true point. If that succeeds with data, the first item
        /// returned becomes Setting.Instance.CurrentTruePoint, which FeatureTapped and the packing
        /// confirmation also read. Unlike FeatureTapped, this method does not call ValidateNFC
        /// first and runs no follow-up action.
        /// </summary>
        private void ChangeTruePointAction()
        {
            HFRFIDResultPage resultPage = new HFRFIDResultPage(App.translateMarkup.GetTranslate("HowToScanTruePointByNFC"), "");
            // PushModalAsync is not awaited, so ResultEvent is subscribed as soon as the push has
            // started.
            Application.Current.MainPage.Navigation.PushModalAsync(resultPage);

            // Each call creates a new scan page with its own handler, so handlers do not pile up
            // on one page.
            resultPage.ResultEvent += async (s, ev) =>
            {
                // An empty scan result is ignored, and the scan page stays open.
                if (!string.IsNullOrEmpty(ev.ToString()))
                {
                    var popupBusy = new BusyPopupPage();
                    // The busy popup is pushed on the UI side before the request starts on a
                    // worker thread.
                    await PopupNavigation.Instance.PushAsync(popupBusy, true);

                    await Task.Run(async () =>
                    {
                        // The same user fields as in the packing confirmation are sent, with the
                        // scanned value as Rfid.
                        string GuidUser = Application.Current.Properties["Id"]?.ToString();
                        string ForManager = Application.Current.Properties["ForManager"]?.ToString();

                        MAuthenticationTruepoint_RS Model = new MAuthenticationTruepoint_RS();
                        // The request counts as successful only when the call returns true and
                        // Model.isSuccess is set.
                        if (request.RequestHanhTrinh(ref Model, "/api/TrueData/AuthenticationTruepoint",
                                new MAuthenticationTruepoint_RQ
                                {
                                    GuidUser = GuidUser,
                                    ForManager = ForManager,
                                    Rfid = ev.ToString()
                                })
                            && Model.isSuccess)
                        {
                            // On both branches the busy popup is removed before any UI work is
                            // queued to the main thread.
                            await PopupNavigation.Instance.RemovePageAsync(popupBusy, true);
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // A success with no items shows Model.message and leaves the scan
                                // page open for another scan. With several items, only the first
                                // is used.
                                if (Model?.Data?.Count > 0)
                                {
                                    // Storing the true point here also changes what FeatureTapped
                                    // checks and what the packing confirmation sends as TruePoint.
                                    Setting.Instance.CurrentTruePoint = Model.Data[0];
                                    CurrentTruePointName = Setting.Instance.CurrentTruePoint?.DinhDanh;
                                    IsCurrentTruePointNameVisible = true;
                                    // The scan page is closed only after the true point is stored.
                                    // On every other outcome it stays open.
                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                                }
                            });
                        }
                        else
                        {
                            // The failed request path removes the same busy popup before showing
                            // the server message.
                            await PopupNavigation.Instance.RemovePageAsync(popupBusy, true);
                            Device.BeginInvokeOnMainThread(async () =>
                                await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"))
                            );
                        }
                    });
                }
            };
        }

        /// <summary>
        /// Assigned once in the constructor. It is a plain auto-property with no change
        /// notification.
        /// </summary>
        public ICommand ClickPage { get; set; }

        private ICommand _changeTruePointCommand;
        /// <summary>
        /// Set once in the constructor through SetProperty.
        /// </summary>
        public ICommand ChangeTruePointCommand
        {
            get => _changeTruePointCommand;
            set => SetProperty(ref _changeTruePointCommand, value);
        }
        #endregion

        #region Method
        /// <summary>
        /// Runs callback at once when a true point is already set. Otherwise it shows a prompt
        /// whose close action starts the same scan-and-authenticate flow as ChangeTruePointAction.
        /// In that case callback runs only after a true point with data has been stored and the
        /// scan page popped. If ValidateNFC is false, the request fails or no data comes back,
        /// callback never runs. The method is async void, so callers continue without waiting.
        /// </summary>
        private async void FeatureTapped(Action callback)
        {
            if (Setting.Instance.CurrentTruePoint == null)
            {
                // AlertMessage receives the scan flow as the action to run when the prompt is
                // closed.
                await Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("PleaseValidateTruePointMessage"), App.translateMarkup.GetTranslate("CloseButton"),
                                                                                async () =>
                                                                                {
                                                                                    // When ValidateNFC returns false, the prompt closes
                                                                                    // and no scan page opens.
                                                                                    if (CommonMethods.ValidateNFC())
                                                                                    {
                                                                                        HFRFIDResultPage resultPage = new HFRFIDResultPage(App.translateMarkup.GetTranslate("HowToScanTruePointByNFC"), "");
                                                                                        await Application.Current.MainPage.Navigation.PushModalAsync(resultPage);
                                                                                        // Here the push is awaited before the handler is
                                                                                        // attached. The handler belongs to a page created
                                                                                        // for this call only.
                                                                                        resultPage.ResultEvent += async (s, ev) =>
                                                                                        {
                                                                                            if (!string.IsNullOrEmpty(ev.ToString()))
                                                                                            {
                                                                                                // Mirrors ChangeTruePointAction from this point on,
                                                                                                // plus the callback after a successful scan.
                                                                                                var popupBusy = new BusyPopupPage();
                                                                                                await PopupNavigation.Instance.PushAsync(popupBusy, true);

                                                                                                // The authentication request blocks, so it runs on a
                                                                                                // worker thread.
                                                                                                await Task.Run(async () =>
                                                                                                {
                                                                                                    string GuidUser = Application.Current.Properties["Id"]?.ToString();
                                                                                                    string ForManager = Application.Current.Properties["ForManager"]?.ToString();

                                                                                                    MAuthenticationTruepoint_RS Model = new MAuthenticationTruepoint_RS();
                                                                                                    // The request is the same as in
                                                                                                    // ChangeTruePointAction: user Id, ForManager and the
                                                                                                    // scanned value as Rfid.
                                                                                                    if (request.RequestHanhTrinh(ref Model, "/api/TrueData/AuthenticationTruepoint",
                                                                                                            new MAuthenticationTruepoint_RQ
                                                                                                            {
                                                                                                                GuidUser = GuidUser,
                                                                                                                ForManager = ForManager,
                                                                                                                Rfid = ev.ToString()
                                                                                                            })
                                                                                                        && Model.isSuccess)
                                                                                                    {
                                                                                                        // The busy popup is removed before the outcome is
                                                                                                        // handled on the main thread.
                                                                                                        await PopupNavigation.Instance.RemovePageAsync(popupBusy, true);
                                                                                                        Device.BeginInvokeOnMainThread(async () =>
                                                                                                        {
                                                                                                            // Only a response with at least one item unlocks the
                                                                                                            // feature. A success without data shows
                                                                                                            // Model.message and keeps the scan page open.
                                                                                                            if (Model?.Data?.Count > 0)
                                                                                                            {
                                                                                                                Setting.Instance.CurrentTruePoint = Model.Data[0];
                                                                                                                CurrentTruePointName = Setting.Instance.CurrentTruePoint?.DinhDanh;
                                                                                                                IsCurrentTruePointNameVisible = true;
                                                                                                                await App.Current.MainPage.Navigation.PopModalAsync();
                                                                                                                // callback runs after PopModalAsync has completed,
                                                                                                                // so the feature page is opened once the scan page
                                                                                                                // is gone.
                                                                                                                callback?.Invoke();
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                                                                                                            }
                                                                                                        });
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        // A failed request leaves the scan page open and
                                                                                                        // never runs callback.
                                                                                                        await PopupNavigation.Instance.RemovePageAsync(popupBusy, true);
                                                                                                        Device.BeginInvokeOnMainThread(async () =>
                                                                                                            await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"))
                                                                                                        );
                                                                                                    }
                                                                                                });
                                                                                            }
                                                                                        };
                                                                                    }
                                                                                });
            }
            else
            {
                // callback?.Invoke accepts a null callback, though every caller in this class
                // passes a lambda.
                callback?.Invoke();
            }
        }

        /// <summary>
        /// Phân luồng chức năng
        /// </summary>
        /// <param name="dinhDanh"></param>
        private void LoadFunctionUser(int dinhDanh)
        {
            // The admin flag must be present in Application.Current.Properties and must be a
            // boolean, or this cast throws inside the constructor. Both paths load roles on a
            // worker thread, so the constructor returns before that list is filled.
            if ((bool)Application.Current.Properties["IsAdmin"])
            {
                // The admin loader is wrapped in Task.Run here, while SetRoleUser starts its own
                // Task.Run inside. Either way, LoadFunctionUser returns before any request is
                // made.
                Task.Run(() => SetRoleNhaQuanLyTrueData(dinhDanh));
            }
            else
            {
                SetRoleUser();
            }

        }

        /// <summary>
        /// Nếu là admin ứng dụng
        /// </summary>
        private void SetRoleNhaQuanLyTrueData(int fortype)
        {
            // The entries are gathered here and reach the bound List on the main thread below.
            var List = new System.Collections.ObjectModel.ObservableCollection<MRoleGroupUser>();
            // The request body is the same as on the user path (Id and ForGroup). Only the mapping
            // from role IDs to entries differs.
            MRoleGroupUser_RS Model = new MRoleGroupUser_RS();
            // An empty role list counts as a failure: the else branch shows Model.message, and the
            // list still ends with the change-password entry.
            if (request.Requests(ref Model, "/api/User/GetRoleUser",
                    new MRoleGroupUser_RQ
                    {
                        GuidUser = Application.Current.Properties["Id"]?.ToString(),
                        GroupUser = Application.Current.Properties["ForGroup"]?.ToString()
                    })
                && Model.isSuccess && Model.data?.Count > 0)
            {
                // Each handled role ID adds one entry, except 34, which adds two. IDs 23 to 29
                // have no case on this path and add nothing. A role ID that appears twice in
                // Model.data adds its entry twice.
                var listIdRole = Model.data;
                if (listIdRole?.Count > 0)
                {
                    foreach (var item in listIdRole)
                    {
                        // The switch follows the order of Model.data, so entries appear in the
                        // order the server returns the role IDs.
                        switch (item)
                        {
                            // Entries 17, 21, 22 and 31 carry the constructor's dinhDanh as
                            // FuctionService. The other admin entries, apart from 34001 and 34002,
                            // leave it unset.
                            case 17:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 17,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.CapNhatTruePointVaoHeThong.GetDescription()),
                                    FuctionService = fortype
                                });
                                break;
                            case 21:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 21,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.DanhSachNhaUngDung.GetDescription()),
                                    FuctionService = fortype
                                });
                                break;
                            case 22:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 22,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.CapNhatTruePointChoNhaUngDung.GetDescription()),
                                    FuctionService = fortype
                                });
                                break;
                            case 31:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 31,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.CapTruePointCongTacVien.GetDescription()),
                                    FuctionService = fortype
                                });
                                break;
                            // 18, 19 and 20 are built exactly as on the user path.
                            case 18:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 18,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.TaoUserThuCap.GetDescription()),
                                });
                                break;
                            case 19:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 19,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.KichHoatTruePoint.GetDescription()),
                                });
                                break;
                            case 20:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 20,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.QuanLyUserThuCap.GetDescription()),
                                });
                                break;
                            // On this path entry 33 carries no RFIDStore or FuctionService.
                            case 33:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 33,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.XemThongTinKho.GetDescription())
                                });
                                break;
                            // Role 34 becomes entries 34001 and 34002, the IDs ClickPageAction
                            // switches on. Here FuctionService repeats the ID.
                            case 34:
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 34001,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.CapTheACT.GetDescription()),
                                    FuctionService = 34001
                                });
                                List.Add(new MRoleGroupUser
                                {
                                    ID = 34002,
                                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.DanhSachTheACT.GetDescription()),
                                    FuctionService = 34002
                                });
                                break;
                        }
                    }
                }
            }
            else
            {
                // The failure message is only queued to the main thread. Building the list
                // continues below.
                Device.BeginInvokeOnMainThread(() =>
                    Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"))
                );
            }

            // Added after the request whatever its outcome, so even a failed request leaves one
            // entry for changing the password.
            List.Add(new MRoleGroupUser
            {
                ID = 9999,
                NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.DoiMatKhau.GetDescription())
            });

            // Success is set on the main thread with the entries, as on the user path.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The local List shadows the property, so this.List names the bound collection.
                // Copying happens in a single main-thread callback, so the UI sees the entries in
                // their final order.
                foreach (var entry in List) this.List.Add(entry);
                MainState = LayoutState.Success;
            });
        }

        /// <summary>
        /// Nếu user là người được tạo trên trang nhà ứng dụng
        /// </summary>
        private void SetRoleUser()
        {
            // The whole request and the mapping run inside Task.Run, so SetRoleUser returns at
            // once.
            Task.Run(() =>
            {
                // The entries are gathered here and reach the bound List on the main thread below.
                var List = new System.Collections.ObjectModel.ObservableCollection<MRoleGroupUser>();
                MRoleGroupUser_RS Model = new MRoleGroupUser_RS();
                // Uses the same endpoint and fields as the admin path. The same rule applies:
                // success with an empty role list goes to the else branch.
                if (request.Requests(ref Model, "/api/User/GetRoleUser",
                    new MRoleGroupUser_RQ
                    {
                        GuidUser = Application.Current.Properties["Id"]?.ToString(),
                        GroupUser = Application.Current.Properties["ForGroup"]?.ToString()
                    })
                    && Model.isSuccess && Model.data?.Count > 0)
                {
                    // On this path 17, 21, 22 and 31 add nothing. For example, Model.data [18, 34,
                    // 5] gives entries 18, 34001, 34002 and then 9999; 5 matches no case.
                    var listIdRole = Model.data;
                    if (listIdRole?.Count > 0)
                    {
                        foreach (var item in listIdRole)
                        {
                            switch (item)
                            {
                                case 18:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 18,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.TaoUserThuCap.GetDescription()),
                                    });
                                    break;
                                case 19:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 19,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.KichHoatTruePoint.GetDescription()),
                                    });
                                    break;
                                case 20:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 20,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.QuanLyUserThuCap.GetDescription()),
                                    });
                                    break;
                                // 27 and 28 carry only an ID and a name. Their pages read the true
                                // point through FeatureTapped when tapped.
                                case 27:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 27,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.GhiDuLieuBanDau.GetDescription()),

                                    });
                                    break;
                                case 28:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 28,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.NhapKhoCheBien.GetDescription()),

                                    });
                                    break;
                                // 23, 24, 26 and 33 set FuctionService to their own ID and
                                // RFIDStore to _RFIDkho.
                                case 23:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 23,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.NhapKho.GetDescription()),
                                        FuctionService = 23,
                                        RFIDStore = _RFIDkho
                                    });
                                    break;
                                case 24:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 24,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.XuatKho.GetDescription()),
                                        FuctionService = 24,
                                        RFIDStore = _RFIDkho
                                    });
                                    break;
                                // 25 sets RFIDStore but no FuctionService.
                                case 25:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 25,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.DongGoi.GetDescription()),
                                        RFIDStore = _RFIDkho
                                    });
                                    break;
                                // 29 carries no RFIDStore. The confirmation request sends the
                                // current true point instead.
                                case 29:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 29,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.XacNhanHoanThanhDongGoi.GetDescription()),

                                    });
                                    break;
                                case 26:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 26,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.KichHoatBaoHiem.GetDescription()),
                                        FuctionService = 26,
                                        RFIDStore = _RFIDkho
                                    });
                                    break;
                                case 33:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 33,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.XemThongTinKho.GetDescription()),

                                        FuctionService = 33,
                                        RFIDStore = _RFIDkho
                                    });
                                    break;
                                // Unlike the admin path, these two entries leave FuctionService
                                // unset.
                                case 34:
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 34001,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.CapTheACT.GetDescription()),
                                    });
                                    List.Add(new MRoleGroupUser
                                    {
                                        ID = 34002,
                                        NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.DanhSachTheACT.GetDescription()),

                                    });
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Same failure handling as the admin path: the message is queued, and building
                    // continues.
                    Device.BeginInvokeOnMainThread(() =>
                        Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"))
                    );
                }

                // Appended after the switch whatever the request outcome, so a user with no roles
                // sees only this entry.
                List.Add(new MRoleGroupUser
                {
                    ID = 9999,
                    NameGate = App.translateMarkup.GetTranslate(EnumList.ChucNangXacNhanEnums.DoiMatKhau.GetDescription())
                });

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Each Add runs on the main thread, where the bound collection is observed.
                    foreach (var entry in List) this.List.Add(entry);
                    // MainState changes only after every gathered entry is in the bound list.
                    MainState = LayoutState.Success;
                });
            });
        }
        #endregion
    }
}
