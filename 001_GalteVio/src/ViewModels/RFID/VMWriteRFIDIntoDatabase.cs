/*
 * Collects NFC tag IDs into an on-screen list and sends them to the server in one request. Init
 * subscribes to byte-array messages under the WriteRFIDIntoDatabase key and starts NFC listening,
 * and RequestRFIDTag turns each received array into a hex string and adds it to List unless it is
 * already there. ShowListID and ShowScanStage are kept as opposites, so the scan prompt shows
 * while the list is empty and the list shows once it has items. ConfirmCommand posts every StickID
 * on a background thread, shows the outcome and clears the list only on success. ClosePageCommand
 * closes popups, pops the page and removes the message subscription.
 */
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.Demo;
using GalteVio.ViewModels.BindingContextExtend;
using Plugin.NFC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace GalteVio.ViewModels.RFID
{
    public class VMWriteRFIDIntoDatabase : BindingExtent
    {
        private string IDProduct;
        private bool _showScanStage;
        private bool _showListID;
        private System.Collections.ObjectModel.ObservableCollection<TagTrueData> _list;
        private ICommand _confirmCommand;
        private ICommand _closePageCommand;

        private string ApiWriteRFIDIntoDatabase = "/api/TrueData/UpdateRFID";

        public VMWriteRFIDIntoDatabase()
        {
            Init();
        }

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

        public System.Collections.ObjectModel.ObservableCollection<TagTrueData> List
        {
            get => _list;
            set => SetProperty(ref _list, value);
        }

        public ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set => SetProperty(ref _confirmCommand, value);
        }

        public ICommand ClosePageCommand
        {
            get => _closePageCommand;
            set => SetProperty(ref _closePageCommand, value);
        }

        private void ClosePageAction()
        {
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            }
            Application.Current.MainPage.Navigation.PopAsync();

            // Unsubscribing with the same key used in Init stops this instance from receiving tag
            // messages after its page is gone.
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.WriteRFIDIntoDatabase.GetDescription());
        }

        private async void UpdateRFIDTrueDataAction()
        {
            var popupBusy = new Views.PopupView.BusyPopupPage();
            await popupBusy.PushOneRgPopup();

            // The request call returns its result directly and fills Model through ref, so it runs
            // on a pool thread to keep the UI responsive behind the busy popup.
            await Task.Run(() => 
            {
                List<string> listID = new List<string>();
                foreach(var item in List)
                {
                    listID.Add(item.StickID);
                }

                var Model = new MInfoDanhMuc_RS();
                var rs = request.RequestHanhTrinh(ref Model,ApiWriteRFIDIntoDatabase, new MActionTruePoint_RQ
                {
                    rfiDs = listID
                });

                // Popup removal, the alert and the list changes touch bound UI state, so they are
                // sent back to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await popupBusy.RemoveRgPopup();
                    // A successful response shows the save message, and any other outcome shows
                    // the server's message.
                    await Application.Current.MainPage.DisplayAlert( App.translateMarkup.GetTranslate("MessageBoxNotification"),
                        Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage"): Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                    // Both the call result and the server flag must be true before clearing, so
                    // after a failure the scanned tags stay listed and Confirm can be pressed
                    // again.
                    if (rs && Model.isSuccess)
                    {
                        List.Clear();
                        ShowListID = false;
                        ShowScanStage = !ShowListID;
                    }
                });
            });

        }

        private void Init()
        {
            // The key must match the one in ClosePageAction, or the subscription outlives the
            // page.
            MessagingCenter.Instance.Subscribe<byte[]>(this, EnumList.KeyValue.WriteRFIDIntoDatabase.GetDescription(), RequestRFIDTag);
            _list = new System.Collections.ObjectModel.ObservableCollection<TagTrueData>();

            ConfirmCommand = new Command(UpdateRFIDTrueDataAction);
            ClosePageCommand = new Command(ClosePageAction);

            // The list starts empty, so the scan stage is visible first.
            ShowListID = false;
            ShowScanStage = !ShowListID;

            CrossNFC
               .Current
               .StartListening();
        }

        

        private async void RequestRFIDTag(byte[] stickID)
        {
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);
            // Duplicates are found by comparing hex strings, so scanning the same tag twice
            // produces an equal string and only the toast is shown.
            var checkTag = List.Where(x => x.StickID == _StickID).FirstOrDefault();
            if(checkTag == null)
            {
                //add vao danh sách
                List.Add(new TagTrueData { ProductID = IDProduct, StickID = _StickID});
            }
            else
            {
                // The toast stays for 2000 ms and names the rejected ID.
                await Application.Current.MainPage.DisplayToastAsync( App.translateMarkup.GetTranslate("TagExistedMessage1") +
                    _StickID + App.translateMarkup.GetTranslate("TagExistedMessage2"),2000);
            }

            // The flags are recomputed after every scan, duplicate or not, so the view switches to
            // the list after the first accepted tag.
            ShowListID = List != null && List.Count > 0 ;
            ShowScanStage = !ShowListID;
        }

      

        

    }
}
