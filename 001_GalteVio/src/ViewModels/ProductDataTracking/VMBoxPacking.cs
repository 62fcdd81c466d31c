/*
 * Drives a multi-page box-packing flow: a box name is picked, a child quantity is entered, a root
 * tag is scanned, then child tags are collected by NFC or QR code and sent to the server as one
 * packing request. Each confirm command checks its input and opens the next page, passing this
 * same instance, so all pages share the selected name, quantity, root tag and tag list. NFC reads
 * arrive as byte arrays through MessagingCenter, and the subscribed key moves from the root-tag
 * key to the child-tag key as the user goes forward or back. A successful submit clears the state,
 * pops back out of the flow and drops both subscriptions.
 */
using BeldaNex;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.BoxPacking;
using GalteVio.Models.ProductDataTracking;
using GalteVio.Service.Implement;
using GalteVio.Service.Interface;
using GalteVio.Views.ProductTracking.ComboPacking;
using GalteVio.Views.PopupView;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using Plugin.NFC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.ProductDataTracking
{
    public class VMBoxPacking : BindingExtent
    {
        #region Biến

        /// <summary>
        /// Resolved through DependencyService in Init.
        /// </summary>
        IDeviceLocation ckeckLocation;
        /// <summary>
        /// Chosen once in Init by platform and handed to every Transition call, so every page in
        /// the flow opens with the same animation.
        /// </summary>
        public EnumList.TransitionType transitionType;
        /// <summary>
        /// Debounce flag owned by CheckBusy: set when a guarded command runs and cleared by a 500
        /// ms timer.
        /// </summary>
        bool IsBusy;
        double Lat, Lng;

        private string _contentQuantity = "2"; // mặc định là 2
        private string _rootTagID = "";
        private string _searchText = "";
        private List<MBoxName> _listName;
        private MBoxName _selectedName;
        private ObservableCollection<TagTrueData> _listTag;
        private bool _showListID;
        private bool _showScanStage;
        private bool _showScanTagButton;
        private bool _showCamera;

        /// <summary>
        /// Full, unfiltered name list filled by RequestBoxNameData; Search filters this copy into
        /// ListName, so clearing the search can restore every name.
        /// </summary>
        private List<MBoxName> ListNameOrigin;

        private ICommand _selectNameConfirmCommand;
        private ICommand _quantityConfirmCommand;
        private ICommand _rootRFIDConfirmCommand;
        private ICommand _confirmCommand;
        private ICommand _previousCommand;
        private ICommand _closePageCommand;
        private ICommand _showScanTagCommand;
        private ICommand _switchCameraCommand;
        private ICommand _clearAllTagListCommand;

        private string ApiGetDanhSachTenDongGoi = "api/SelneBex/GetDanhSachTenDongGoi";
        private string ApiBoxPacking = "/api/SelneBex/DongGoi";
        #endregion
        #region Property
        public List<MBoxName> ListName
        {
            get { return _listName; }
            set { SetProperty(ref _listName, value); }
        }
        public MBoxName SelectedName
        {
            get { return _selectedName; }
            set { SetProperty(ref _selectedName, value); }
        }
        public string ContentQuantity
        {
            get { return _contentQuantity; }
            set { SetProperty(ref _contentQuantity, value); }
        }
        public string RootTagID
        {
            get { return _rootTagID; }
            set { SetProperty(ref _rootTagID, value); }
        }
        public ObservableCollection<TagTrueData> ListTag
        {
            get { return _listTag; }
            set { SetProperty(ref _listTag, value); }
        }
        public bool ShowListID
        {
            get { return _showListID; }
            set { SetProperty(ref _showListID, value); }
        }

        public bool ShowScanStage
        {
            get { return _showScanStage; }
            set { SetProperty(ref _showScanStage, value); }
        }
        public bool ShowScanTagButton
        {
            get { return _showScanTagButton; }
            set { SetProperty(ref _showScanTagButton, value); }
        }
        public bool ShowCamera
        {
            get { return _showCamera; }
            set { SetProperty(ref _showCamera, value); }
        }

        /// <summary>
        /// Every change re-filters ListName at once, so each keystroke in a bound search box runs
        /// Search.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                SetProperty(ref _searchText, value);
                Search();
            }
        }

        public ICommand SelectNameConfirmCommand
        {
            get { return _selectNameConfirmCommand; }
            set { SetProperty(ref _selectNameConfirmCommand, value); }
        }
        public ICommand QuantityConfirmCommand
        {
            get { return _quantityConfirmCommand; }
            set { SetProperty(ref _quantityConfirmCommand, value); }
        }
        public ICommand RootRFIDConfirmCommand
        {
            get { return _rootRFIDConfirmCommand; }
            set { SetProperty(ref _rootRFIDConfirmCommand, value); }
        }
        public ICommand ConfirmCommand
        {
            get { return _confirmCommand; }
            set { SetProperty(ref _confirmCommand, value); }
        }
        public ICommand PreviousCommand
        {
            get { return _previousCommand; }
            set { SetProperty(ref _previousCommand, value); }
        }

        public ICommand ClosePageCommand
        {
            get { return _closePageCommand; }
            set { SetProperty(ref _closePageCommand, value); }
        }

        public ICommand ShowScanTagCommand
        {
            get { return _showScanTagCommand; }
            set { SetProperty(ref _showScanTagCommand, value); }
        }
        public ICommand SwitchCameraCommand
        {
            get { return _switchCameraCommand; }
            set { SetProperty(ref _switchCameraCommand, value); }
        }
        public ICommand ClearAllTagListCommand
        {
            get { return _clearAllTagListCommand; }
            set { SetProperty(ref _clearAllTagListCommand, value); }
        }

        #endregion

        public VMBoxPacking()
        {
            Init();
        }

        #region Action
        /// <summary>
        /// Opens the quantity page only when a name is chosen, so the later steps can read
        /// SelectedName.Ten and SelectedName.Id without a null check of their own.
        /// </summary>
        private void SelectNameConfirmAction()
        {
            if (CheckBusy()) return;
            if (SelectedName == null)
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"), App.translateMarkup.GetTranslate("EmptyBoxNameMessage"), App.translateMarkup.GetTranslate("CloseButton"), () => { return; }, 14);
            }
            else
            {
                BoxPack_InputChildQuantityPage childQuantityPage = new BoxPack_InputChildQuantityPage(this);
                childQuantityPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
            }
        }
        /// <summary>
        /// An empty quantity falls back to "2" before the prompt, so the confirmation text and the
        /// later count check never see an empty value.
        /// </summary>
        private void QuantityConfirmAction()
        {
            if (CheckBusy()) return;
            if (string.IsNullOrEmpty(ContentQuantity))
            {
                ContentQuantity = "2";
            }
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxPrompt"), App.translateMarkup.GetTranslate("AreYouSureThisNameMessage") + ":\n\"" + SelectedName.Ten + "\"\n" + App.translateMarkup.GetTranslate("AndQuantityIsMessage") + " \"" + ContentQuantity + "\"?", App.translateMarkup.GetTranslate("CloseButton"), App.translateMarkup.GetTranslate("ConfirmButton"), () =>
            {
                BoxPack_RootRFIDScanPage controlRFIDPage = new BoxPack_RootRFIDScanPage(this);
                controlRFIDPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                // Root-tag reads are subscribed only after the user confirms and the root-tag page
                // is opened, so NFC reads before this point are not taken as the root tag.
                MessagingCenter.Instance.Subscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking_RootTag).GetDescription(), RequestRootTag);
            }, null, 17, true);
        }
        /// <summary>
        /// Moves from root-tag scanning to child-tag scanning: the root-tag subscription is swapped
        /// for the child-tag one, so a later read fills ListTag instead of overwriting RootTagID.
        /// </summary>
        private void RootRFIDConfirmAction()
        {
            if (CheckBusy()) return;
            if (string.IsNullOrEmpty(RootTagID))
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"), App.translateMarkup.GetTranslate("EmptyBoxTagMessage"), App.translateMarkup.GetTranslate("CloseButton"), () => { return; }, 14);
            }
            else
            {
                BoxPack_Content rfidScanPage = new BoxPack_Content(this);
                rfidScanPage.Transition(Application.Current.MainPage as TransitionNavigationPage, transitionType);
                MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking_RootTag).GetDescription());
                MessagingCenter.Instance.Subscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking).GetDescription(), RequestRFIDTag);
            }
        }

        /// <summary>
        /// Submits only when the scanned child count equals the entered quantity; for example,
        /// ContentQuantity "3" with 2 tags, or a non-numeric quantity, shows the mismatch warning
        /// and sends nothing.
        /// </summary>
        private void SubmitConfirmAction()
        {
            if (CheckBusy()) return;
            if (ListTag == null || ListTag.Count <= 0)
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"), App.translateMarkup.GetTranslate("EmptyChildTagMessage"), App.translateMarkup.GetTranslate("CloseButton"), () => { return; }, 14);
                return;
            }
            else if (!int.TryParse(ContentQuantity, out int quantity) || ListTag.Count != quantity)
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"), App.translateMarkup.GetTranslate("NotEqualChildTagQuantityMessage"), App.translateMarkup.GetTranslate("CloseButton"), () => { return; }, 14);
                return;
            }
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxPrompt"), App.translateMarkup.GetTranslate("AreYouSureThisNameMessage") + ":\n\"" + SelectedName.Ten + "\"\n" + App.translateMarkup.GetTranslate("AndQuantityIsMessage") + " \"" + ContentQuantity + "\"?", App.translateMarkup.GetTranslate("CloseButton"), App.translateMarkup.GetTranslate("ConfirmButton"), async () =>
            {
                var popupBusy = new BusyPopupPage();
                await popupBusy.PushOneRgPopup();

                // The request runs on a worker thread, so every UI and collection change after it
                // goes through Device.BeginInvokeOnMainThread.
                await Task.Run(() =>
                {
                    string ForManager = Application.Current.Properties["ForManager"]?.ToString();
                    string GuidUser = Application.Current.Properties["Id"]?.ToString();

                    var Model = new MBase();
                    var listRfids = new List<String>();
                    // RFIDs are sent in ListTag order, which puts the most recently scanned tag
                    // first, because RequestRFIDTag inserts at index 0.
                    foreach (var item in ListTag)
                    {
                        listRfids.Add(item.StickID);
                    }
                    MPacking_RQ rq = new MPacking_RQ()
                    {
                        RfiD_CapDo = RootTagID,
                        RfiDs = listRfids,
                        GuidUser = GuidUser,
                        TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                        ForManager = ForManager,
                        IsUnit = null,
                        IsBox = null,
                        IsCarton = null,
                        IdTenDongGoi = SelectedName.Id,
                        SoLuongDongGoi = int.Parse(ContentQuantity)
                    };

                    // Fills Model through the ref argument; the returned flag and Model.isSuccess
                    // are both checked below, while the alert text depends only on
                    // Model.isSuccess.
                    var isSuccess = request.RequestHanhTrinh(ref Model, ApiBoxPacking, rq);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await popupBusy.RemoveRgPopup();
                        await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                        if (isSuccess && Model.isSuccess)
                        {
                            // clear list
                            RootTagID = string.Empty;
                            ListTag.Clear();
                            // quay về trang trước
                            await Application.Current.MainPage.Navigation.PopAsync();
                            // Three pops, one for each page this flow opened (quantity, root tag,
                            // content), lead back to the page where the name was picked.
                            await Application.Current.MainPage.Navigation.PopAsync();
                            await Application.Current.MainPage.Navigation.PopAsync();

                            MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking).GetDescription());
                            MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking_RootTag).GetDescription());
                        }
                        else
                        {
                            // On failure the server message is parsed for tag IDs; tags named in
                            // it are marked red and every other scanned tag green, so the user can
                            // see which tags were refused.
                            var listTag = Model.message.GetListOfTagRFID();
                            if (listTag != null && listTag.Count > 0)
                            {
                                var sample = new FontAwesomeIcon();
                                foreach (var itemTag in ListTag)
                                {
                                    if (listTag.Contains(itemTag.StickID))
                                    {
                                        itemTag.Status = "\uf00d";
                                        itemTag.Colorstatus = Color.Red.GetHexString();
                                    }
                                    else
                                    {
                                        itemTag.Status = "\uf00c";
                                        itemTag.Colorstatus = Color.Green.GetHexString();
                                    }
                                }
                            }
                        }
                    });
                });
                await popupBusy.RemoveRgPopup();

            }, null, 17, true);
        }

        /// <summary>
        /// Goes back one page and restores the NFC subscription for the page that becomes visible:
        /// leaving the root-tag page stops root-tag reads, and leaving the content page switches
        /// reads back to the root tag.
        /// </summary>
        private async void PreviousAction()
        {
            if (CheckBusy()) return;

            // close NFC
            if (Application.Current.MainPage.Navigation.NavigationStack.Last().GetType()
                == typeof(BoxPack_RootRFIDScanPage))
            {
                MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking_RootTag).GetDescription());
            }
            else if (Application.Current.MainPage.Navigation.NavigationStack.Last().GetType()
                == typeof(BoxPack_Content))
            {
                MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking).GetDescription());
                MessagingCenter.Instance.Subscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking_RootTag).GetDescription(), RequestRootTag);
            }

            await Application.Current.MainPage.Navigation.PopAsync();
        }
        private void ClosePageAction()
        {
            if (CheckBusy()) return;
            // Confirmation leaves one page and then drops both NFC subscriptions, whichever step
            // the flow had reached.
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("WantToExitMessage"), App.translateMarkup.GetTranslate("NoButton"), App.translateMarkup.GetTranslate("YesButton"), async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
                MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking).GetDescription());
                MessagingCenter.Instance.Unsubscribe<Byte[]>(this, (EnumList.KeyValue.BoxPacking_RootTag).GetDescription());

            }, null, 14, false);
        }

        /// <summary>
        /// Stops listening and then starts again so a new NFC scan session begins; any exception
        /// from the NFC plugin is swallowed, so the command itself never throws. On iOS the manual
        /// scan button is shown again.
        /// </summary>
        private void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    if (Device.RuntimePlatform == "iOS")
                    {
                        ShowScanTagButton = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// On iOS the scan-tag button is shown only while the camera is hidden, so the button and
        /// the camera view are never shown together there.
        /// </summary>
        private void SwitchCameraAction()
        {
            ShowCamera = !ShowCamera;
            if (Device.RuntimePlatform == "iOS")
            {
                ShowScanTagButton = !ShowCamera;
            }
        }

        /// <summary>
        /// Clears after confirmation only; the visibility flags set by the scan handlers are not
        /// recalculated here.
        /// </summary>
        private void ClearAllTagListAction()
        {
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxPrompt"), App.translateMarkup.GetTranslate("WantToClearAllMessage"), App.translateMarkup.GetTranslate("NoButton"), App.translateMarkup.GetTranslate("YesButton"), () =>
            {
                ListTag.Clear();
            }, null, 14, false);
        }

        #endregion

        #region Methord
        void Init()
        {
            // Android gets horizontal page transitions and every other platform vertical ones.
            transitionType = Device.RuntimePlatform == "Android" ? EnumList.TransitionType.Horizontal : EnumList.TransitionType.Vertical;
            // Set through the field, so no change notification is raised during construction.
            _listTag = new ObservableCollection<TagTrueData>();
            ListName = new List<MBoxName>();

            #region Command
            SelectNameConfirmCommand = new Command(SelectNameConfirmAction);
            QuantityConfirmCommand = new Command(QuantityConfirmAction);
            RootRFIDConfirmCommand = new Command(RootRFIDConfirmAction);
            ConfirmCommand = new Command(SubmitConfirmAction);
            PreviousCommand = new Command(PreviousAction);
            ClosePageCommand = new Command(ClosePageAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);
            SwitchCameraCommand = new Command(SwitchCameraAction);
            ClearAllTagListCommand = new Command(ClearAllTagListAction);
            #endregion

            ckeckLocation = DependencyService.Get<IDeviceLocation>();
        }
        /// <summary>
        /// Starts NFC listening only when CommonMethods.ValidateNFC passes, but always shows the
        /// scan stage; on iOS it also shows the button that restarts a scan.
        /// </summary>
        public void StartNFC()
        {
            if (CommonMethods.ValidateNFC())
            {
                CrossNFC.Current.StartListening();
            }
            ShowScanStage = true;
            if (Device.RuntimePlatform == "iOS")
            {
                ShowScanTagButton = true;
            }

        }
        /// <summary>
        /// Lets one call through per 500 ms: the first call sets IsBusy and returns false so the
        /// action runs, and any guarded call before the timer clears the flag returns true and is
        /// skipped. For example, taps at 0 ms and 600 ms both run, while a tap at 200 ms does
        /// nothing.
        /// </summary>
        bool CheckBusy()
        {
            if (IsBusy) return true;
            IsBusy = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                IsBusy = false;
                return false;
            });
            return false;
        }
        /// <summary>
        /// Root-tag handler: the bytes become a hex string that replaces RootTagID, so a later scan
        /// overwrites an earlier one.
        /// </summary>
        private void RequestRootTag(Byte[] stickID)
        {
            var _stickID = CommonMethods.ByteArrayToHexString(stickID);
            RootTagID = _stickID;
        }
        /// <summary>
        /// Child-tag handler: a tag is rejected if it is already in the list or equals the root
        /// tag; otherwise it is inserted at the top with NoID one past the current count, so with 2
        /// tags listed the new one gets NoID 3.
        /// </summary>
        private async void RequestRFIDTag(Byte[] stickID)
        {
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);
            if (ListTag.Where(x => x.StickID == _StickID).FirstOrDefault() == null
                && _StickID != RootTagID)
            {
                ListTag.Insert(0, new TagTrueData
                {
                    NoID = ListTag.Count + 1,
                    ProductID = null,
                    StickID = _StickID,
                });
            }
            else
            {
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" "+ App.translateMarkup.GetTranslate("TagExistedMessage2"));
            }

            // Once any tag is listed, the list replaces the scan stage, and the manual scan button
            // is hidden until the restart below.
            ShowListID = ListTag != null && ListTag.Count > 0;
            ShowScanStage = !ShowListID;
            ShowScanTagButton = false;

            // On iOS listening is restarted through ShowScanTagAction after 3.5 seconds, on the
            // main thread, so the next tag can be read without a tap; the one-shot timer returns
            // false.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(3500), () =>
                {
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        ShowScanTagAction();
                    });
                    return false;
                });
            }

        }

        /// <summary>
        /// QR input only counts when it is a tracking URL whose last path segment, with tabs
        /// removed, starts with "QRTD-"; anything else is refused with a toast naming the raw code.
        /// </summary>
        public async void RequestQRCodeTag(string qrcode)
        {
            string _StickID = "";
            // Text without the tracking path leaves _StickID empty, which then fails the prefix
            // check below.
            if (qrcode.Contains("tracking.example/hanh-trinh-san-pham/"))
            {
                string[] parts = qrcode.Split('/');
                // The last '/' segment is taken, so a URL ending in '/' gives an empty ID and is
                // refused.
                _StickID = (parts[parts.Length - 1])?.Replace("\t", "");
            }

            if (_StickID.StartsWith("QRTD-"))
            {
                // Unlike the NFC handler, this duplicate check does not compare against RootTagID.
                if (ListTag.Where(x => x.StickID == _StickID).FirstOrDefault() == null)
                {
                    ListTag.Insert(0, new TagTrueData
                    {
                        NoID = ListTag.Count + 1,
                        ProductID = null,
                        StickID = _StickID,
                    });
                }
                else
                {
                    App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));
                }
            }
            else
            {
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + qrcode + "\" " + App.translateMarkup.GetTranslate("NotSubTagMessage"));
            }
            // The QR path updates only the list and scan-stage flags, not ShowScanTagButton.
            ShowListID = ListTag != null && ListTag.Count > 0;
            ShowScanStage = !ShowListID;
        }

        /// <summary>
        /// Loads the box names on a worker thread behind a busy popup; if the request fails or
        /// returns no names, both ListNameOrigin and ListName keep their old values.
        /// </summary>
        public async void RequestBoxNameData()
        {
            var popupBusy = new BusyPopupPage();
            await popupBusy.PushOneRgPopup();

            await Task.Run(() =>
            {
                string ForManager = Application.Current.Properties["ForManager"]?.ToString();
                string GuidUser = Application.Current.Properties["Id"]?.ToString();

                var Model = new MBoxName_RS();
                var isSuccess = request.RequestHanhTrinh(ref Model, ApiGetDanhSachTenDongGoi, new MBoxName_RQ() { ForManagerUser = ForManager, GuidUser = GuidUser });

                if (isSuccess && Model.isSuccess)
                {
                    if (Model.Data?.Count > 0)
                    {
                        // A separate copy is kept as the unfiltered source for Search, while
                        // ListName receives Model.Data itself.
                        ListNameOrigin = new List<MBoxName>();
                        if (ListNameOrigin != null)
                        {
                            foreach (var item in Model.Data)
                            {
                                ListNameOrigin.Add(item);
                            }
                        }
                        // ListName is bound to the UI, so it is assigned on the main thread.
                        Device.BeginInvokeOnMainThread(() => ListName = Model.Data);
                    }
                }
            });
            await popupBusy.RemoveRgPopup();
        }

        /// <summary>
        /// Case-insensitive substring match on Ten, with a null Ten treated as empty; empty search
        /// text matches every name, and no match leaves ListName empty. Before the first load,
        /// ListNameOrigin is null and nothing changes.
        /// </summary>
        void Search()
        {
            string searchValue = SearchText.ToLower();
            //search
            if (ListNameOrigin != null)
            {
                var foundItems = ListNameOrigin.FindAll(m => m.Ten.IsNullOrEmptyThen("").ToLower().Contains(searchValue));
                ListName = new List<MBoxName>();
                if (foundItems != null && foundItems.Count > 0)
                {
                    ListName = foundItems;
                    // SelectedName is set to null and then back after ListName is replaced, so
                    // bound views get a selection change for the new list and can show the same
                    // item as selected again.
                    var selectedTemp = SelectedName;
                    SelectedName = null;
                    SelectedName = selectedTemp;
                }
            }
        }
        #endregion
    }
}
