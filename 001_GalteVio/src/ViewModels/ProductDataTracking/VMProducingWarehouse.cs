/*
 * Drives a screen that collects scanned tag IDs into a list and submits them together in one
 * warehouse intake request. On construction, Init sets up the commands and then asks the server
 * whether the current point may accept intake. The view is unlocked only when that check succeeds,
 * and only then are the byte-array message subscription and NFC listening started. Each tag
 * arriving through MessagingCenter is hex-encoded, checked for duplicates and prepended to List,
 * which switches between the scan-stage and list panels. Confirm gets the device position and
 * posts every tag ID with it, then either closes the page or marks each row by the IDs named in
 * the server message.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BeldaNex;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Models.ProductDataTracking;
using GalteVio.ViewModels.RFID;
using GalteVio.Common.Bussiness;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using GalteVio.Enums;
using Plugin.NFC;

namespace GalteVio.ViewModels.ProductDataTracking
{
    public class VMProducingWarehouse : BindingExtent
    {
        private string ApiCheckProducingCompleted = "/api/TrueData/KiemTraNhapKhoCheBien";
        private string ApiConfirmProducingWarehouse = "/api/TrueData/NhapKhoCheBien";
       
        /// <summary>
        /// Debounce flag shared by every command that calls CheckBusy; it stays set for one second
        /// after each accepted tap.
        /// </summary>
        private bool IsBusy = false;

        /// <summary>
        /// Position written by ConfirmAction and read by Request_ConfirmProducingWarehouse; it
        /// stays zero until a position lookup succeeds.
        /// </summary>
        private double Lat = 0, Lng = 0;

        bool _showScanStage = false;
        bool _showListID = false;
        bool _showScanTagButton = false;
        /// <summary>
        /// Starts locked, so tags are not subscribed to unless the server check clears this flag.
        /// </summary>
        bool _isLocked = true;
        bool _showMessage = false;

        string _systemMessage = "";

        ObservableCollection<TagTrueData> _list;

        ICommand
          _confirmCommand,
          _pageCloseCommand,
          _showScanTagCommand;

        public VMProducingWarehouse()
        {
            Init();
        }

        #region -- Public properties --

        public bool ShowScanStage
        {
            set { SetProperty(ref _showScanStage, value); }
            get { return _showScanStage; }
        }

        public bool ShowListID
        {
            set { SetProperty(ref _showListID, value); }
            get { return _showListID; }
        }

        public bool ShowScanTagButton
        {
            set { SetProperty(ref _showScanTagButton, value); }
            get { return _showScanTagButton; }
        }


        public bool IsLocked
        {
            set { SetProperty(ref _isLocked, value); }
            get { return _isLocked; }
        }
        public bool ShowMessage
        {
            set { SetProperty(ref _showMessage, value); }
            get { return _showMessage; }
        }

        public string SystemMessage
        {
            set { SetProperty(ref _systemMessage, value); }
            get { return _systemMessage; }
        }

        public ObservableCollection<TagTrueData> List
        {
            set { SetProperty(ref _list, value); }
            get { return _list; }
        }


        public ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set => SetProperty(ref _confirmCommand, value);
        }
        public ICommand PageCloseCommand
        {
            get => _pageCloseCommand;
            set => SetProperty(ref _pageCloseCommand, value);
        }
        public ICommand ShowScanTagCommand
        {
            get => _showScanTagCommand;
            set => SetProperty(ref _showScanTagCommand, value);
        }

        #endregion

        #region -- Private helpers --
        /// <summary>
        /// Exceptions are caught and discarded, so an aborted confirmation leaves the page and its
        /// list as they were.
        /// </summary>
        private async void ConfirmAction()
        {
            try
            {
                if (CheckBusy()) return;

                // The deconstructed Lat and Lng locals shadow the fields, which is why the next
                // lines assign through this.
                var (isSuccess, Lat, Lng) = await CommonMethods.GetPosition(true);
                // If no position is available, nothing is sent.
                if (!isSuccess) return;
                this.Lat = Lat;
                this.Lng = Lng;

                await Request_ConfirmProducingWarehouse();
            }
            catch { }
        }
        /// <summary>
        /// Stopping before starting resets any pending NFC session so a new read can begin. On iOS
        /// the scan button is shown again, because RequestRFIDTag hides it after each tag.
        /// </summary>
        private void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    if(Device.RuntimePlatform == "iOS")
                    {
                      ShowScanTagButton = true;
                    }
                }
                   
            }
            catch { }
        }

        /// <summary>
        /// A popup on the stack is dismissed first. Otherwise, if scanned tags are still unsent,
        /// the user is asked before leaving; choosing to continue does nothing and keeps the list.
        /// The tag subscription is removed only when the page is actually popped.
        /// </summary>
        private async void PageCloseAction()
        {
            if (CheckBusy()) return;

            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            else if (List != null && List.Count > 0)
            {
                await App.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                  App.translateMarkup.GetTranslate("ContinueImportMessage"),
                  App.translateMarkup.GetTranslate("ContinueButton"),
                  App.translateMarkup.GetTranslate("NoButton"),
                  () => { },
                  async () =>
                  {
                      await App.Current.MainPage.Navigation.PopAsync();
                      MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ProducingWarehouse.GetDescription());
                  });
            }
            else
            {
                await App.Current.MainPage.Navigation.PopAsync();
                MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ProducingWarehouse.GetDescription());
            }
        }

        /// <summary>
        /// Called without awaiting from the constructor, so the constructor returns before the
        /// server check finishes; IsLocked and the panels update later on the main thread.
        /// </summary>
        private async void Init()
        {
            // Assigns the backing field directly, so no change notification is raised for List
            // here.
            _list = new ObservableCollection<TagTrueData>();
            ShowScanStage = true;

            ConfirmCommand = new Command(ConfirmAction);
            PageCloseCommand = new Command(PageCloseAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);

            await Request_CheckProducingCompleted_Data();

            // Subscription and listening depend on the server's answer, so a locked view never
            // receives tags.
            if (!IsLocked)
            {
                MessagingCenter.Subscribe<byte[]>(this, EnumList.KeyValue.ProducingWarehouse.GetDescription(), RequestRFIDTag);
                if (CommonMethods.ValidateNFC()) CrossNFC.Current.StartListening();
            }
            if (Device.RuntimePlatform == "iOS")
            {
                ShowScanTagButton = true;
            }
               
        }

        /// <summary>
        /// Returns true if a call was already accepted within the past second; otherwise it claims
        /// the flag and schedules its release. The timer callback returns false, so it fires once.
        /// Two taps 300 ms apart: the first gets false and proceeds, the second gets true and is
        /// dropped.
        /// </summary>
        private bool CheckBusy()
        {
            if (IsBusy) return true;
            IsBusy = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                IsBusy = false;
                return false;
            });
            return false;
        }

        private async System.Threading.Tasks.Task Request_CheckProducingCompleted_Data()
        {
            var busyPopup = new GalteVio.Views.PopupView.BusyPopupPage();
            await busyPopup.PushOneRgPopup(true);

            // The network call runs off the UI thread, and its results go through
            // InvokeOnMainThreadAsync because they set bound properties.
            await System.Threading.Tasks.Task.Run(async () =>
            {
                // Indexing Properties directly needs both keys to be present; the ?. only covers a
                // null value.
                var forManager = App.Current.Properties["ForManager"]?.ToString();
                var GuidUser = App.Current.Properties["Id"]?.ToString();

                var Model = new MBase();

                // Model is filled through ref, and the branch below tests both the return value
                // and Model.isSuccess.
                bool rs = request.RequestHanhTrinh(ref Model, ApiCheckProducingCompleted, new MProducingWarehouse_RQ
                {
                    TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                    GuidUser = GuidUser,
                    forManagerUser = forManager                  
                });

                await Device.InvokeOnMainThreadAsync(() =>
                {
                if (rs && Model.isSuccess)
                {
                    IsLocked = !Model.isSuccess;
                }
                else
                {
                    IsLocked = !Model.isSuccess;
                    // On failure both panels are hidden and the server message is shown in their
                    // place.
                    ShowScanStage = ShowListID = false;
                    ShowMessage = true;
                    SystemMessage = Model.message;
                }
                });
            });

            // The popup is removed only after the inner task, including its main-thread update,
            // has finished.
            await busyPopup.RemoveRgPopup(true);
        }

        //Confirm Producing Warehouse
        private async System.Threading.Tasks.Task Request_ConfirmProducingWarehouse()
        {
            var busyPopup = new GalteVio.Views.PopupView.BusyPopupPage();
            await busyPopup.PushOneRgPopup(true);

            // List is read on a worker thread here; its StickIDs are copied into a separate list
            // before the request is built.
            await System.Threading.Tasks.Task.Run(() =>
            {
                var Model = new MBase();

                List<string> _ListStickID = new List<string>();
                foreach (var item in List)
                {
                    _ListStickID.Add(item.StickID);
                }

                bool rs = request.RequestHanhTrinh(ref Model, ApiConfirmProducingWarehouse, new MWarehouseTrackingData_RQ
                {
                    lat = Lat,
                    lng = Lng,
                    Role = 28,
                    GuidUser = App.Current.Properties["Id"]?.ToString(),
                    ForManagerUser = App.Current.Properties["ForManager"]?.ToString(),
                    TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                    Rfid = _ListStickID
                });
                // BeginInvokeOnMainThread does not wait, so the busy popup below can be removed
                // before this alert appears.
                Device.BeginInvokeOnMainThread(async () =>
                {                   
                    await App.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), 
                        Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message, 
                        App.translateMarkup.GetTranslate("CloseButton"));
                    // On success the list is emptied and the page is left directly.
                    if (rs && Model.isSuccess)
                    {
                        List.Clear();
                        await App.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        // The server message is parsed for tag IDs. Each row is then marked: red
                        // with a close icon if its StickID was named, green with a check
                        // otherwise. If no IDs are found, the rows keep their earlier marks.
                        var ListStickIDError = Model.message.GetListOfTagRFID();
                        if (ListStickIDError!= null && ListStickIDError.Count > 0)
                        {
                            FontAwesomeIcon fa = new FontAwesomeIcon();
                            foreach (var item in List)
                            {
                                if (ListStickIDError.Contains(item.StickID))
                                {
                                    item.Status = FontAwesomeIcon.Close;
                                    item.Colorstatus = Color.Red.GetHexString();
                                }
                                else
                                {
                                    item.Status = FontAwesomeIcon.Check;
                                    item.Colorstatus = Color.Green.GetHexString();
                                }
                            }
                        }
                    }
                });
            });

            await busyPopup.RemoveRgPopup(true);
        }

        /// <summary>
        /// Handler for the subscribed message; the bytes become a hex string that serves both as
        /// the StickID and as the duplicate-check key.
        /// </summary>
        private async void RequestRFIDTag(byte[] stickID)
        {
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);

            if (List.Where(x => x.StickID == _StickID).FirstOrDefault() == null)
            {
                // New tags go to the top. NoID is the count before insertion plus one, so the
                // first tag gets 1 and the third gets 3, and the numbers descend down the list.
                List.Insert(0,
                new TagTrueData
                {
                    NoID = List.Count + 1,
                    StickID = _StickID
                });
            }
            else
            {
                // For a duplicate, a toast shows for 2000 ms and the list is unchanged.
                await App.Current.MainPage.DisplayToastAsync(App.translateMarkup.GetTranslate("TagExistedMessage1") + _StickID + App.translateMarkup.GetTranslate("TagExistedMessage2"), 2000);
            }

            // If there are any tags, the list panel is shown and the scan stage is hidden; if
            // there are none, the reverse.
            ShowListID = List != null && List.Count > 0;
            ShowScanStage = !ShowListID;
            ShowScanTagButton = false;
            // On iOS, ShowScanTagAction runs after 3.5 seconds to restart listening and show the
            // button again; the timer returns false, so this happens once per received tag.
            if (Device.RuntimePlatform == "iOS")
            {
                // wait to time scan tag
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
        #endregion
    }
}
