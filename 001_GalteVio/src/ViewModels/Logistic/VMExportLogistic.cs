/*
 * Drives an export scan in two steps. The ClickScanRFID command opens a modal page and listens to
 * its ResultEvent. That result is stored as RFIDKho, the scan prompt is shown, and NFC listening
 * starts. Tag bytes then arrive through a MessagingCenter message, are turned into hex strings and
 * are added to List only when not already present. Any scan hides the prompt and shows the list.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using Plugin.NFC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Logistic
{
    public class VMExportLogistic : BindingExtent
    {
        Request request = new Request();

        double Lat = 0;
        double Lng = 0;

        ObservableCollection<TagTrueData> _list;
        public ObservableCollection<TagTrueData> List { get => _list; set => SetProperty(ref _list, value); }

        string RFIDKho = string.Empty;
        string _nameItemSelect = "Quét mã kho xuất hàng";
        public string NameItemSelect { get => _nameItemSelect; set => SetProperty(ref _nameItemSelect, value); }
        /// <summary>
        /// Defaults to false, unlike the delivery view model, so the scan prompt stays hidden until
        /// the modal page reports a result.
        /// </summary>
        bool _showScanStage;
        public bool ShowScanStage { get => _showScanStage; set => SetProperty(ref _showScanStage, value); }

        private bool _showListID;
        public bool ShowListID { get => _showListID; set => SetProperty(ref _showListID, value); }


        public VMExportLogistic()
        {
            ClickScanRFID = new Command(ClickScanRFIDAction);
           _list = new ObservableCollection<TagTrueData>();

           MessagingCenter.Instance.Subscribe<byte[]>(this, "NFCMessageReceived_ExportLogistic", RequestRFIDTag);
        }


        private async void RequestRFIDTag(byte[] stickID)
        {
            var _StickID = CommonMethods.ByteArrayToHexString(stickID);
            // Matching is exact string equality on the hex ID; a repeat only shows a 1000 ms toast
            // and leaves List unchanged.
            if (List.Where(x => x.StickID == _StickID).FirstOrDefault() == null)
            {
                List.Add(new TagTrueData() { StickID = _StickID });
            }
            else
            {
                await Application.Current.MainPage.DisplayToastAsync("Kiện hàng " + _StickID + "đã được thêm!", 1000);
            }
            ShowScanStage = false;
            ShowListID = true;
        }


        public Command ClickScanRFID { get; set; }
        private void ClickScanRFIDAction()
        {
            try
            {
                // A new page instance is built on every command run, so each instance carries only
                // the one handler attached below.
                var _hfRFIDPage = new Views.RFIDResult.HFRFIDResultPage(null, "");
                Application.Current.MainPage.Navigation.PushModalAsync(_hfRFIDPage);
                _hfRFIDPage.ResultEvent += RfidPage_ResultEvent;
            }
            catch { };
        }

        private void RfidPage_ResultEvent(object sender, string e)
        {
            // The value received from the page is kept in RFIDKho before NFC listening starts, so
            // it is already set before any tag read that follows.
            RFIDKho = e;
            ShowScanStage = true;
            CrossNFC.Current.StartListening();

        }
    }
}
