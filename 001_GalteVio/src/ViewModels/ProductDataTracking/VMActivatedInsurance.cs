/*
 * Collects NFC tag IDs scanned on the device into a bound list and submits them, with the current
 * GPS position, to a server call that activates insurance. Init subscribes to byte[] messages
 * under the ActivatedInsurance key and starts NFC listening. Each message reaches RequestRFIDTag,
 * which converts the bytes to hex, ignores duplicates and adds new tags to the top of List.
 * ConfirmCommand sends every StickID in List. On success the list is cleared; on failure, tags
 * named in the server message are marked red and the rest green. On iOS, scanning is re-armed by a
 * timer after each read.
 */
using Newtonsoft.Json;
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
using System.Net.Http;
using System.Threading.Tasks;
using GalteVio.Common.Bussiness;
using Xamarin.Forms;
using static GalteVio.Enums.EnumList;

namespace GalteVio.ViewModels.ProductDataTracking
{
    public class VMActivatedInsurance : BindingExtent
    {
        #region ** fields

        /// <summary>
        /// Copied into each newly scanned tag as its ProductID.
        /// </summary>
        private string IDProduct;

        private bool _showScanStage;

        /// <summary>
        /// Filled from the position fix in ConfirmAction just before the request is built, then
        /// sent as Lat/Lng.
        /// </summary>
        private double Lat;
        private double Lng;

        /// <summary>
        /// Relative endpoint passed to the request helper as the target of the confirm call.
        /// </summary>
        string ApiConfirm = "/api/TrueData/UpdateKichHoatBaoHiem";

        public string RootIDProduct = String.Empty;

        private bool _showListID;

        private bool _showScanTagButton;

        /// <summary>
        /// Backing store for List, created in Init so RequestRFIDTag can insert into it as soon as
        /// the subscription delivers a tag.
        /// </summary>
        private ObservableCollection<TagTrueData> _list;

        private System.Windows.Input.ICommand _loadListOfProductsCommand;

        private System.Windows.Input.ICommand _confirmCommand;

        private System.Windows.Input.ICommand _closePageCommand;

        private System.Windows.Input.ICommand _showScanTagCommand;
        #endregion
        public VMActivatedInsurance()
        {
            Init();
        }

        #region properties

        public bool ShowScanStage
        {
            get => _showScanStage;
            set => SetProperty(ref _showScanStage, value);
        }



        public bool ShowListID
        {
            get => _showListID;
            set => SetProperty(ref _showListID, value);
        }

        public bool ShowScanTagButton
        {
            get => _showScanTagButton;
            set => SetProperty(ref _showScanTagButton, value);
        }
        public ObservableCollection<TagTrueData> List
        {
            get => _list;
            set => SetProperty(ref _list, value);
        }
        public System.Windows.Input.ICommand LoadListOfProductsCommand
        {
            get => _loadListOfProductsCommand;
            set => SetProperty(ref _loadListOfProductsCommand, value);
        }

        public System.Windows.Input.ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set => SetProperty(ref _confirmCommand, value);
        }
        public System.Windows.Input.ICommand ClosePageCommand
        {
            get => _closePageCommand;
            set => SetProperty(ref _closePageCommand, value);
        }
        public System.Windows.Input.ICommand ShowScanTagCommand
        {
            get => _showScanTagCommand;
            set => SetProperty(ref _showScanTagCommand, value);
        }
        #endregion

        #region ** methods

        /// <summary>
        /// Pops the top Rg popup when one is open; otherwise pops the current page from the main
        /// navigation stack.
        /// </summary>
        private void ClosePageAction()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync();
                return;
            }
            else
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, KeyValue.ActivatedInsurance.GetDescription());
        }
        /// <summary>
        /// Stops and then restarts NFC listening, so any running session ends before a new one
        /// begins. This only happens when ValidateNFC passes. On iOS the scan button is shown
        /// again.
        /// </summary>
        private void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        ShowScanTagButton = true;
                    }
                }
            }
            catch
            {

            }
        }
        private async void ConfirmAction()
        {
            BusyPopupPage busyPopup = null;
            try
            {
                // Item1 reports whether a position was obtained. If it is false, the method
                // returns before any busy popup is created.
                var resultPosition = await CommonMethods.GetPosition(true);
                if (!resultPosition.Item1)
                {
                    return;
                }
                Lat = resultPosition.Item2;
                Lng = resultPosition.Item3;
                busyPopup = new BusyPopupPage();
                if (List.Count > 0)
                {
                    await busyPopup.PushOneRgPopup(true);
                    // The request runs on a worker thread. Every later change to the bound List
                    // and every alert is sent back to the UI thread.
                    await Task.Run(() =>
                     {
                         MBase Model = new MBase();
                         List<string> result = new List<string>();
                         // StickIDs are sent in display order, so the newest scan comes first.
                         foreach (var item in List)
                         {
                             result.Add(item.StickID);
                         }
                         // Model is filled through ref. rs is the helper's own outcome, and both
                         // must be true for the tags to count as activated.
                         var rs = request.RequestHanhTrinh<MBase, MActivatedInsurance_RQ>(ref Model, this.ApiConfirm,
                            new MActivatedInsurance_RQ()
                            {
                                TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                                RfiDs = result,
                                GuidUser = Application.Current.Properties["Id"]?.ToString(),
                                ForManager = Application.Current.Properties["ForManager"]?.ToString(),
                                Lat = Lat,
                                Lng = Lng
                            });
                         Device.BeginInvokeOnMainThread(async () =>
                         {
                             await busyPopup.RemoveRgPopup(true);
                             await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                                 Model.isSuccess ? App.translateMarkup.GetTranslate("ActivateInsuranceSuccessMessage") : Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                             // For example, if three tags are sent and the message names one of
                             // them, the list is kept: that tag gets the cross icon in red and the
                             // other two get the check icon in green.
                             if (rs && Model.isSuccess)
                                 List.Clear();
                             else
                             {
                                 // The server message is parsed for tag IDs. If it yields none,
                                 // the list is left unmarked.
                                 List<string> rsl = ExtensionMethods.GetListOfTagRFID(Model.message);
                                 if (rsl?.Count > 0)
                                 {
                                     var fontHelper = new BeldaNex.FontAwesomeIcon();
                                     foreach (var _item in List)
                                     {
                                         if (rsl.Contains(_item.StickID))
                                         {
                                             _item.Status = fontHelper.ICON_TIMES;
                                             _item.Colorstatus = Color.Red.GetHexString();
                                         }
                                         else
                                         {
                                             _item.Status = fontHelper.ICON_CHECK;
                                             _item.Colorstatus = Color.Green.GetHexString();
                                         }
                                     }
                                 }
                             }
                         });
                     });
                    // The busy popup is removed inside the main-thread callback above, not here.
                    return;
                }
                else
                {
                    // Reached when List is empty. The user is told there is nothing to activate.
                    await busyPopup.RemoveRgPopup(true);
                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("NothingToActivateMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                    return;
                }

            }
            catch (Exception ex)
            {
                // busyPopup is still null when the failure happened before it was created, for
                // example during the position lookup.
                if (busyPopup != null)
                    await busyPopup.RemoveRgPopup(true);
                await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), ex.Message, App.translateMarkup.GetTranslate("CloseButton"));
            }
        }

        /// <summary>
        /// Subscribes before creating the list and commands, so that tag messages are routed to
        /// RequestRFIDTag. The key must match the one the NFC reader publishes under.
        /// </summary>
        private void Init()
        {
            MessagingCenter.Instance.Subscribe<byte[]>(this, KeyValue.ActivatedInsurance.GetDescription(), RequestRFIDTag);
            _list = new ObservableCollection<TagTrueData>();
            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);
            // Listening starts here only when the NFC check passes. Otherwise tags can arrive only
            // after ShowScanTagAction succeeds.
            if (CommonMethods.ValidateNFC())
                CrossNFC.Current.StartListening();
            ShowScanStage = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                ShowScanTagButton = true;
            }
        }

        /// <summary>
        /// Handles one scanned tag: it converts, de-duplicates, inserts, and then switches the view
        /// from the scan stage to the list.
        /// </summary>
        async void RequestRFIDTag(byte[] stickID)
        {
            var _StickID = CommonMethods.ByteArrayToHexString(stickID);
            // Duplicates are detected by comparing hex strings, so the same tag read twice
            // produces a toast instead of a second row.
            var searchTag = List.Where(x => x.StickID == _StickID).FirstOrDefault();
            if (searchTag == null)
            {
                // NoID counts up while rows are inserted at the top. With two rows present, the
                // new row gets NoID 3 and appears first.
                List.Insert(0, new TagTrueData()
                {
                    NoID = List.Count + 1,
                    ProductID = this.IDProduct,
                    StickID = _StickID
                });
            }
            else
            {
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));
            }

            // The list is shown and the scan prompt is hidden as soon as at least one tag exists.
            ShowListID = List != null && List.Count > 0;
            ShowScanStage = !ShowListID;
            ShowScanTagButton = false;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Fires once after 3500 ms, because the callback returns false. It then re-arms
                // scanning on the UI thread so the next tag can be read without pressing the
                // button.
                Device.StartTimer(new TimeSpan(TimeSpan.TicksPerMillisecond * 3500), () =>
                {
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        ShowScanTagAction();
                    });
                    return false;
                });
            }
        }
        #endregion
    }
}
