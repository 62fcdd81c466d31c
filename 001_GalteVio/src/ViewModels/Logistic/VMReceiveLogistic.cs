/*
 * Collects NFC tag IDs scanned while receiving goods and exposes view flags for data binding. Tag
 * bytes arrive through MessagingCenter, are converted to a hex string and appended to List only if
 * that string is not already present; otherwise a toast reports the repeat. After every scan the
 * scan prompt is hidden and the ID list is shown, and each property raises PropertyChanged so
 * bound views refresh.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.RFID;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Logistic
{
    public class VMReceiveLogistic : INotifyPropertyChanged
    {
        #region

        private Request request;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        private string _nameItemSelect = "Quét mã kho nhận hàng";
        private ObservableCollection<TagTrueData> _list;
        private bool _showScanStage = true;
        double Lat, Lng = 0;
        private bool _showListID;

        #endregion
        public VMReceiveLogistic()
        {
            request = new Request();
            _list = new ObservableCollection<TagTrueData>();
            // Any message sent with this key and a byte[] payload calls RequestRFIDTag on this
            // instance.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "NFCMessageReceived_ReceiveLogistic", RequestRFIDTag);
        }
        private async void RequestRFIDTag(byte[] stickID)
        {
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);

            // Duplicates are found by comparing the converted strings, so repeated scans of the
            // same bytes give the same StickID and are not added again.
            if (List.Where(x => x.StickID == _StickID).FirstOrDefault() == null)
            {
                List.Add(new TagTrueData { StickID = _StickID });
            }
            else
            {
                await Application.Current.MainPage.DisplayToastAsync("Kiện hàng " + _StickID + "đã được thêm!", 1000);
            }
            // Runs for new and repeated tags alike, so the view switches to the list after the
            // first scan.
            ShowScanStage = false;
            ShowListID = true;
        }
        #region Getting Property
        public string NameItemSelect
        {
            get { return _nameItemSelect; }
            set { _nameItemSelect = value; OnPropertyChanged("NameItemSelect"); }
        }
        public ObservableCollection<TagTrueData> List
        {
            get { return _list; }
            // Replacing the whole collection raises "List", so bound views pick up the new
            // instance.
            set { _list = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("List")); }
        }
        public bool ShowScanStage
        {
            get { return _showScanStage; }
            set { _showScanStage = value; OnPropertyChanged("ShowScanStage"); }
        }
        public bool ShowListID
        {
            get { return _showListID; }
            set { _showListID = value; OnPropertyChanged("ShowListID"); }
        }
        #endregion
    }
}
