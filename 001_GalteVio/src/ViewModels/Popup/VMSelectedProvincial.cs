/*
 * Backs a province picker popup. The constructor starts loading the full province list at once;
 * the list needs no parameter. The list is fetched on a background thread, cached in saveList and
 * copied into the bound ItemsSource on the main thread. KeyChanged refilters that cache locally.
 * ItemSelectedCommand raises ItemSelected with the chosen province as sender. IsIndicatorVisible
 * and IsListVisible are always set as opposites around the load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Models.Category;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
namespace GalteVio.ViewModels.Popup
{
    public class VMSelectedProvincial : BindingExtent
    {
        /// <summary>
        /// Unfiltered result of the last successful load. It stays null until the load succeeds,
        /// and until then search leaves ItemsSource untouched.
        /// </summary>
        List<MProvincial> saveList;
        private ObservableCollection<MProvincial> _itemsSource;
        private bool _isListVisible;
        private string _keyChanged = string.Empty;
        /// <summary>
        /// True at start, matching the load the constructor begins right away.
        /// </summary>
        private bool _isIndicatorVisible = true;


        public VMSelectedProvincial()
        {
            _itemsSource = new ObservableCollection<MProvincial>();

            // Loading starts here, before ItemSelectedCommand is assigned. The method returns at
            // its first await, so construction does not wait for the request.
            ItemsSourceDataRequest();
            ItemSelectedCommand = new Command<MProvincial>(ItemSelectedAction);
        }

        public event EventHandler ItemSelected;
        public ICommand ItemSelectedCommand { get; set; }

        public ObservableCollection<MProvincial> ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                _itemsSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting this filters immediately; there is no delay between keystrokes.
        /// </summary>
        public string KeyChanged
        {
            get
            {
                return _keyChanged;
            }
            set
            {
                _keyChanged = value;
                OnPropertyChanged();
                SearchKey(value);
            }
        }
        public bool IsListVisible
        {
            get
            {
                return _isListVisible;
            }
            set
            {
                SetProperty(ref _isListVisible, value);
            }
        }
        public bool IsIndicatorVisible
        {
            get
            {
                return _isIndicatorVisible;
            }
            set { SetProperty(ref _isIndicatorVisible, value); }
        }
        /// <summary>
        /// Handlers receive the MProvincial as sender and must cast it.
        /// </summary>
        public void ItemSelectedAction(MProvincial item)
        {
            ItemSelected?.Invoke(item, EventArgs.Empty);
        }
        /// <summary>
        /// Shows the indicator during the request and the list afterwards, even when the request
        /// fails and the list stays empty.
        /// </summary>
        public async void ItemsSourceDataRequest()
        {
            IsIndicatorVisible = true;
            IsListVisible = !IsIndicatorVisible;

            await Task.Run(async () =>
            {
                MProvincial_RS SP = new MProvincial_RS();
                // Sends an empty MProvincial_RQ; the province list is not scoped by any id.
                var res = request.RequestHanhTrinh<MProvincial_RS, MProvincial_RQ>(ref SP, "/api/TrueData/GetDanhMucTinh", new MProvincial_RQ());
                // Only a transport success, isSuccess and non-null Data together replace the
                // cache; otherwise nothing changes.
                if (res && SP.isSuccess && SP.Data != null)
                {
                    saveList = SP.Data;
                    // Collection updates are marshalled to the main thread because the view
                    // observes ItemsSource.
                    await Device.InvokeOnMainThreadAsync(() => 
                    {  //update on main thread
                        ItemsSource.Clear();
                        foreach (var item in saveList)
                        {
                            ItemsSource.Add(item);
                        }
                    });
                }
            });

            IsIndicatorVisible = false;
            IsListVisible = !IsIndicatorVisible;
        }
        /// <summary>
        /// Case-insensitive substring match on ten, with RemoveSign4VietnameseString applied to
        /// both the item and the key. For example, the key "Ha" keeps every province whose
        /// normalized ten contains "ha".
        /// </summary>
        private void SearchKey(string key)
        {
            if (saveList != null)
            {
                ItemsSource.Clear();
                foreach (var item in saveList)
                {
                    if (item.ten.RemoveSign4VietnameseString().ToLower().Contains(key.ToLower().RemoveSign4VietnameseString()))
                    {
                        ItemsSource.Add(item);
                    }
                }
            }
        }
    }
}
