/*
 * Gathers scanned RFID tags into a bindable list for a multi-tag result view. Each byte-array
 * message sent under "MuitlRFIDResult" is converted to a hex string, added only if no item already
 * carries that ID, and then the ShowhandRFID flag is recomputed from the list count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using GalteVio.Common.Utils;
using GalteVio.ViewModels.BindingContextExtend;

namespace GalteVio.Views.RFIDResult
{
    public class VMMuitlRFIDResult : BindingExtent
    {
        // biến private
        private ObservableCollection<MMaNguyenLieu> _list;
        private bool showhandRFID =true;
        public VMMuitlRFIDResult():base()
        {
            _list = new ObservableCollection<MMaNguyenLieu>();

            MessagingCenter.Instance.Subscribe<byte[]>(this, "MuitlRFIDResult", RequestRFIDTag);
        }
        private void RequestRFIDTag(byte[] stickID)
        {
            string _StickID = CommonMethods.ByteArrayToHexString(stickID);
           // Duplicates are found by exact hex-string match, so scanning the same tag twice leaves
           // the list unchanged.
           var check = List.Where(x => x.StickID == _StickID).FirstOrDefault();
            if(check ==null)
            {
                List.Add(new MMaNguyenLieu { StickID = _StickID, Name = "Đã thêm nguyên liệu" });
            }
            // The flag starts true, but after any message the list holds at least one item, so
            // this sets it false.
            ShowhandRFID = List.Count<=0;

        }
        public ObservableCollection<MMaNguyenLieu> List
        {
            get
            {
                return _list;
            }
            set
            {
                SetProperty(ref _list, value);
            }
        }
        public bool ShowhandRFID
        {
            get
            {
                return showhandRFID;
            }
            set
            {
                SetProperty(ref showhandRFID, value);
            }
        }
    }
    /// <summary>
    /// An entry pairing a tag's hex ID with display text; the shown code fills Name with a fixed
    /// label.
    /// </summary>
    public class MMaNguyenLieu
    {
        public string StickID { get; set; }
        public string Name { get; set; }
    }
}
