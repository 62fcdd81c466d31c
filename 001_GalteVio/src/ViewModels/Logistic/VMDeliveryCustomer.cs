/*
 * Collects scanned package tag IDs into a bindable list. Each tag arrives as raw bytes through a
 * MessagingCenter message and is converted to a hex string. It is added only if no entry with that
 * ID exists yet; otherwise a toast names the ID. After every scan, new or repeated, the scan
 * prompt is hidden and the list is shown.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Logistic
{
    public class VMDeliveryCustomer: BindingExtent
    {

        Request request = new Request();

        double Lat = 0;
        double Lng = 0;

        string _textName;
        public string TextName { get => _textName; set => SetProperty(ref _textName, value); }
        
        string _textPhone;
        public string TextPhone { get => _textPhone; set => SetProperty(ref _textPhone, value); }

        ObservableCollection<TagTrueData> _list;
        public ObservableCollection<TagTrueData> List { get => _list; set => SetProperty(ref _list, value); }

        /// <summary>
        /// Starts true, so the scan prompt is visible until the first tag is received.
        /// </summary>
        private bool _showScanStage = true;
        public bool ShowScanStage
        {
            get { return _showScanStage; }
            set
            {
                _showScanStage = value;
                OnPropertyChanged("ShowScanStage");
            }
        }

        private bool _showListID;
        public bool ShowListID
        {
            get { return _showListID; }
            set
            {
                _showListID = value;
                OnPropertyChanged("ShowListID");
            }
        }

        public VMDeliveryCustomer()
        {
            // Assigning the backing field skips change notification, which is fine because no view
            // is bound yet during construction.
            _list = new ObservableCollection<TagTrueData>();

            // The handler runs whenever a byte array is sent under exactly this message name; the
            // subscription is keyed on this instance.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "NFCMessageReceived_eliveryCustomer", RequestRFIDTag);
        }

        private async void RequestRFIDTag(byte[] stickID)
        {

            var _StickID = CommonMethods.ByteArrayToHexString(stickID);
            // Duplicates are found by exact string equality on the hex form, so the same bytes
            // always map to the same entry.
            if(List.Where(x=>x.StickID == _StickID).FirstOrDefault() == null)
            {
                List.Add(new TagTrueData() { StickID = _StickID });
            }
            else
            {
                // The toast lasts 1000 ms; because it is awaited, the visibility flags below
                // change only after the toast call completes.
                await Application.Current.MainPage.DisplayToastAsync("Kiện hàng " + _StickID + "đã được thêm!", 1000);
            }
            ShowScanStage = false;
            ShowListID = true;

        }
    }
}
