/*
 * Keeps the RFID text being typed and a list of entered tags, and exposes three commands that
 * change them: add the current text to the list and clear it, clear the text only, or remove a
 * given tag. EnterRFID and List go through SetProperty, so bound views are notified of changes.
 */
using GalteVio.ViewModels.BindingContextExtend;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    public class VMEnterRFID:BindingExtent
    {
        private ObservableCollection<string> _list;
        public VMEnterRFID()
        {
            AddRFID = new Command(AddRFIDAction);
            ClaerEnter = new Command(ClearAction);
            DeleteItem = new Command<string>(DeleteItemAction);
            _list = new ObservableCollection<string>();

        }

        private string _enterRFID = string.Empty;
        public string EnterRFID
        {
            get { return _enterRFID; }
            set { SetProperty(ref _enterRFID, value); }
        }

        public ObservableCollection<string> List
        {
            get { return _list; }
            set { SetProperty(ref _list, value); }
        }

        public Command AddRFID { get; set; }
        public Command ClaerEnter { get; set; }
        public Command DeleteItem { get; set; }

        private void AddRFIDAction()
        {
            // The text is added as it stands, so empty strings and repeated tags become separate
            // entries.
            List.Add(EnterRFID);
            EnterRFID = string.Empty;
        }
        private void ClearAction()
        {
            EnterRFID = string.Empty;
        }
        private void DeleteItemAction(string tag)
        {
            try
            {
                // Only one matching entry is removed per call; any duplicates stay in the list.
                string target = List.Where(x => x == tag).FirstOrDefault();
                if (target!=null)
                {
                    List.Remove(target);
                }
            }
            catch { }
        }
    }
}
