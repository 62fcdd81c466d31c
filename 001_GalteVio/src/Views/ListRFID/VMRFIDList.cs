/*
 * Collects scanned tag IDs into a bindable list and sends each one to a server endpoint while
 * reporting progress. The constructor subscribes to "ResultRFIDList" messages that carry byte
 * arrays and starts NFC listening. Each message is hex-encoded and added to the list unless the
 * same key is already there. The SendRFID command starts one background task per listed key, and
 * each successful reply updates the progress text and percentage on the main thread.
 */
using GalteVio.Common.Utils;
using GalteVio.Enums;
using Plugin.NFC;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;


namespace GalteVio.Views.ListRFID
{
    public class VMRFIDList : ViewModels.BindingContextExtend.BindingExtent
    {
        public VMRFIDList()
        {

            _listRFID = new ObservableCollection<RFID>();
            // Byte arrays published under this message key are routed to Identifier.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "ResultRFIDList", Identifier);
            CrossNFC.Current.StartListening();

            #region command
            SendRFID = new Command(SendRFIDAction);
            #endregion
        }

        private async void Identifier(byte[] stickID)
        {
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);
            // Keys are compared as hex strings, so rescanning the same bytes only shows a toast.
            if (ListRFID.Where(x => x.rfidkey == _StickID).FirstOrDefault() == null)
            {
                ListRFID.Add(new RFID { rfidkey = CommonMethods.ByteArrayToHexString(stickID) });
            }
            else
            {
                await Application.Current.MainPage.DisplayToastAsync("Thẻ mã " + _StickID + "đã được thêm!", 1000);
            }
        }
        #region binding
        bool _showProgress; public bool ShowProgress { get => _showProgress; set => SetProperty(ref _showProgress, value); }
        float _numberProgress; public float NumberProgress { get => _numberProgress; set => SetProperty(ref _numberProgress, value); }
        string _textProgress; public string TextProgress { get => _textProgress; set => SetProperty(ref _textProgress, value); }

        ObservableCollection<RFID> _listRFID; public ObservableCollection<RFID> ListRFID { get => _listRFID; set => this.SetProperty(ref _listRFID, value); }
        #endregion
        #region COMMANDS
        public Command SendRFID { get; set; }
        #endregion







        #region worker_thread

        /// <summary>
        /// The tasks are started but not awaited, so this returns before any request finishes.
        /// </summary>
        private void SendRFIDAction()
        {
            ShowProgress = true;
            TextProgress = "Đã gửi 0/" + this.ListRFID.Count.ToString();
            int i = 0;
            foreach (var item in this.ListRFID)
            {
                Task.Run(() =>
                {
                    RFIDResult result = new RFIDResult();
                    // Progress advances only when the request call returns true and the reply's
                    // success is true, so failed items leave the count below the total.
                    if (this.request.Requests(ref result, Enums.EnumList.API_URL.api_clear_data_selnebex_tag.GetDescription(), new RFIDRequest { truedata_id = item.rfidkey }))
                    {
                        if (result.success == true)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                i++;
                                TextProgress = "Đã xóa " + i.ToString() + " / " + this.ListRFID.Count.ToString();
                                // The float cast prevents integer division: with 4 items and 3
                                // successes this gives 3f / 4 * 100 = 75.
                                NumberProgress = (float)i / this.ListRFID.Count * 100;
                            });
                        }
                    }
                });
            }
        }
        #endregion

    }

    public class RFID
    {
        public string rfidkey { get; set; }
    }

    public class RFIDRequest
    {
        public string truedata_id { get; set; }
    }
    public class RFIDResult : Models.MBase
    {
        public bool isSuccess { get; set; }
    }
}
