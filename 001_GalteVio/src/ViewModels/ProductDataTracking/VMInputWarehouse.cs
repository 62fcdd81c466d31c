/*
 * Collects NFC tag IDs into a list and sends them to the server in one request. Init subscribes to
 * byte[] messages under the KeyValue.InputWarehouse key, and each message goes to RequestRFIDTag,
 * which turns the bytes into a hex string, inserts new tags at the top of List and switches the
 * visibility flags. ConfirmAction reads the device position, shows a busy popup and posts every
 * StickID to ApiConfirm on a background thread. Back on the main thread it reports the result and
 * then either clears the list or marks each tag from the IDs found in the error message. CheckBusy
 * is shared by ConfirmAction and ClosePageAction as a one-second guard against repeated taps.
 */
using BeldaNex;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.ProductDataTracking;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using GalteVio.Views.PopupView;
using Plugin.NFC;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static GalteVio.Enums.EnumList;

namespace GalteVio.ViewModels.ProductDataTracking
{
    public class VMInputWarehouse : BindingExtent
    {
        //Members
        string IDProduct;
        public string RootIDProduct = string.Empty;

        //Fields
        bool IsBusy;
        /// <summary>
        /// ShowScanStage and ShowListID are set as opposites by RequestRFIDTag: the scan stage
        /// shows until the list has at least one tag.
        /// </summary>
        bool _showScanStage;
        bool _showListID;
        bool _showScanTagButton;
        double Lat;
        double Lng;
        /// <summary>
        /// Relative endpoint passed to request.RequestHanhTrinh by ConfirmAction.
        /// </summary>
        string ApiConfirm = "/api/TrueData/NhapKho";
        ObservableCollection<TagTrueData> _list;
        ICommand _loadListOfProductsCommand = null;
        ICommand _confirmCommand = null;
        ICommand _closePageCommand = null;
        ICommand _showScanTagCommand = null;

        //Contructors
        public VMInputWarehouse()
        {
            Init();
        }

        //Properties
        public bool ShowScanStage { get => _showScanStage; set => SetProperty(ref _showScanStage, value); }
        public bool ShowListID { get => _showListID; set => SetProperty(ref _showListID, value); }
        public bool ShowScanTagButton { get => _showScanTagButton; set => SetProperty(ref _showScanTagButton, value); }
        public ObservableCollection<TagTrueData> List { get => _list; set => SetProperty(ref _list, value); }
        public ICommand LoadListOfProductsCommand { get => _loadListOfProductsCommand; set => SetProperty(ref _loadListOfProductsCommand, value); }
        public ICommand ConfirmCommand { get => _confirmCommand; set => SetProperty(ref _confirmCommand, value); }
        public ICommand ClosePageCommand { get => _closePageCommand; set => SetProperty(ref _closePageCommand, value); }
        public ICommand ShowScanTagCommand { get => _showScanTagCommand; set => SetProperty(ref _showScanTagCommand, value); }

        //Methods
        void ClosePageAction()
        {
            if (CheckBusy()) return;

            // When a popup is open, this tap only dismisses the popup and leaves the page and its
            // subscription in place; a later tap pops the page.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync();
                return;
            }

            App.Current.MainPage.Navigation.PopAsync();
            // After unsubscribing, tag messages under this key no longer reach RequestRFIDTag on
            // this instance.
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.InputWarehouse.GetDescription());
        }

        void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    // Stopping before starting restarts the reading session, so a session that is
                    // already running does not block a new one.
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();

                    ShowScanTagButton = true;
                }
            }
            catch { }
        }

        async void ConfirmAction()
        {
            try
            {
                if (CheckBusy()) return;

                // If no position is obtained, the action ends here with no message and the list
                // unchanged.
                var (success, lat, lng)= await CommonMethods.GetPosition(true);

                if(!success) return;

                    Lat = lat;
                    Lng = lng;

                // The popup is created before the count check so that the empty-list branch can
                // pass the same instance to RemoveRgPopup even though it was never pushed.
                var busyPopup = new BusyPopupPage();

                if (List.Count > 0)
                {
                    await ExtensionMethods.PushOneRgPopup(busyPopup);

                    try
                    {
                    // The request blocks, so it runs off the UI thread. UI work inside is sent
                    // back with BeginInvokeOnMainThread, which queues the block and does not wait
                    // for it.
                    await Task.Run(() =>
                    {
                        var Model = new MBase();

                        // IDs are sent in display order, which puts the newest tag first.
                        List<string> ids = new List<string>(); foreach (var item in List)
                        {
                            ids.Add(item.StickID);
                        }

                        // Model is filled through ref with the server reply, and rs is the
                        // request's own result.
                        bool rs = request.RequestHanhTrinh(ref Model, ApiConfirm, new MWarehouseTrackingData_RQ()
                        {
                            lat = Lat,
                            lng = Lng,
                            Rfid = ids,
                            TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                            GuidUser = Xamarin.Forms.Application.Current.Properties["Id"]?.ToString(),
                            ForManagerUser = Xamarin.Forms.Application.Current.Properties["ForManager"]?.ToString(),
                            Role = 23
                        });

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ExtensionMethods.RemoveRgPopup(busyPopup);

                            await App.Current.MainPage.DisplayAlert(
                                App.translateMarkup.GetTranslate("MessageBoxNotification"),
                                Model.isSuccess == true ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message,
                                App.translateMarkup.GetTranslate("CloseButton")
                            );

                            // The list is cleared only when both the request result and
                            // Model.isSuccess are true.
                            if (rs && Model.isSuccess == true)
                            {
                                List.Clear();
                            }
                            else
                            {
                                // On failure the message is parsed for tag IDs. A listed StickID
                                // gets a red times icon and every other tag gets a green check. If
                                // no IDs are parsed, the tags keep their previous icons.
                                var listRFIDError = ExtensionMethods.GetListOfTagRFID(Model.message);

                                if (listRFIDError != null && listRFIDError.Count > 0)
                                {
                                    var CheckSuccess = new FontAwesomeIcon();

                                    foreach (var item in List)
                                    {
                                        if (listRFIDError.Contains(item.StickID))
                                        {
                                            item.Status = CheckSuccess.ICON_TIMES;
                                            item.Colorstatus = Color.Red.GetHexString();
                                        }
                                        else
                                        {
                                            item.Status = CheckSuccess.ICON_CHECK;
                                            item.Colorstatus = Color.Green.GetHexString();
                                        }
                                    }
                                }
                            }
                        });
                    });
                    }
                    catch (Exception ex)
                    {
                        await ExtensionMethods.RemoveRgPopup(busyPopup);

                        await App.Current.MainPage.DisplayAlert(
                            App.translateMarkup.GetTranslate("MessageBoxNotification"),
                            ex.Message,
                            App.translateMarkup.GetTranslate("CloseButton")
                        );
                    }
                }
                else
                {
                    await ExtensionMethods.RemoveRgPopup(busyPopup);

                    await App.Current.MainPage.DisplayAlert(
                                App.translateMarkup.GetTranslate("MessageBoxNotification"),
                                App.translateMarkup.GetTranslate("NothingToActivateMessage"),
                                App.translateMarkup.GetTranslate("CloseButton")
                            );
                }
            }
            catch { }
        }

        void Init()
        {
            // Tag bytes come from elsewhere through MessagingCenter under this key, and each
            // message is handled by RequestRFIDTag.
            MessagingCenter.Instance.Subscribe<byte[]>(this, KeyValue.InputWarehouse.GetDescription(), RequestRFIDTag);

            // The backing field is set directly, so no change notification is raised during
            // construction.
            _list = new ObservableCollection<TagTrueData>();

            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);

            if (CommonMethods.ValidateNFC())
            {
                CrossNFC.Current.StartListening();
            }

            ShowScanStage = true;

            // On iOS the scan button starts visible. On other platforms it stays hidden until
            // ShowScanTagAction runs.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ShowScanTagButton = true;
            }
        }

        /// <summary>
        /// Bill click time
        /// </summary>
        /// <returns>if it returns false, proceed to the next step</returns>
        bool CheckBusy()
        {
            // Example: a tap at t=0 sets IsBusy and starts a one-second timer; a second tap at
            // t=0.5 returns true and is ignored; the timer clears IsBusy at about t=1.
            if (IsBusy)
                return true;

            IsBusy = true;

            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                IsBusy = false;

                // Returning false stops the timer after this single run.
                return false;
            });

            return false;
        }

        async void RequestRFIDTag(byte[] stickID)
        {
            // The hex string is the tag's identity, both for the duplicate check below and in the
            // Rfid list sent on confirm.
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);

            var exist = List.Where(x => x.StickID == _StickID).FirstOrDefault();

            if(exist is null)
            {
                // Inserting at index 0 puts the newest tag on top. NoID is read before the insert,
                // so the third distinct tag gets 3 and sits above 2 and 1.
                List.Insert(0, new TagTrueData()
                {
                    NoID = List.Count + 1,
                    ProductID = IDProduct,
                    StickID = _StickID
                });
            }
            else App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));
            
            ShowListID = List != null && List.Count > 0 ? true : false;
            ShowScanStage = ShowListID ? false : true;
            // The button is hidden after every read, including duplicates.
            ShowScanTagButton = false;

            #region Scan Tag For iOS

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, scanning restarts after 3.5 seconds through ShowScanTagAction, which
                // shows the button again; the timer runs once because its callback returns false.
                Device.StartTimer(TimeSpan.FromMilliseconds(3500), () =>
                {
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        ShowScanTagAction();
                    });

                    return false;
                });
            }

            #endregion
        }
    }
}
