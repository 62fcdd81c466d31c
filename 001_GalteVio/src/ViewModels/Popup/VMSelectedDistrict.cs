/*
 * Backs a district picker popup. Setting Provincial fetches that province's districts from the
 * server on a background thread, caches them in saveList and copies them into the bound
 * ItemsSource on the main thread. Typing into KeyChanged refilters ItemsSource from that cache
 * without a new request. Choosing a row through ItemSelectedCommand raises ItemSelected with the
 * district as sender. IsIndicatorVisible and IsListVisible are kept opposite, so the view shows
 * either a busy indicator or the list.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Models.Category;
using GalteVio.ViewModels.BindingContextExtend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Popup
{
    public class VMSelectedDistrict : BindingExtent
    {
        /// <summary>
        /// Full, unfiltered result of the last successful load. It is null until then, so SearchKey
        /// does nothing before the first load.
        /// </summary>
        List<MDistrict> saveList;
        private MProvincial _provincial;
        private ObservableCollection<MDistrict> _itemsSource;
        private bool _isListVisible;
        private string _keyChanged = string.Empty;
        /// <summary>
        /// Starts true so the indicator shows before the first load has finished.
        /// </summary>
        private bool _isIndicatorVisible = true;


        public VMSelectedDistrict()
        {
            _itemsSource = new ObservableCollection<MDistrict>();

            // The command parameter is the tapped MDistrict, which is passed straight to
            // ItemSelectedAction.
            ItemSelectedCommand = new Command<MDistrict>(ItemSelectedAction);
        }

        public event EventHandler ItemSelected;
        public ICommand ItemSelectedCommand { get; set; }

        /// <summary>
        /// Every assignment starts a new load, even if the same province is set again, and the list
        /// stays empty until Provincial is set.
        /// </summary>
        public MProvincial Provincial
        {
            get { return _provincial; }
            set
            {
                _provincial = value;
                OnPropertyChanged();
                ItemsSourceDataRequest();
            }
        }
        public ObservableCollection<MDistrict> ItemsSource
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
        /// Each change refilters ItemsSource at once from saveList; the filter runs on the calling
        /// thread.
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
        /// The item is sent as the sender with empty args, so handlers must cast sender to
        /// MDistrict to read the choice.
        /// </summary>
        public void ItemSelectedAction(MDistrict item)
        {
            ItemSelected?.Invoke(item, EventArgs.Empty);
        }
        /// <summary>
        /// The indicator is shown and the list hidden for the whole request, and both flip back
        /// after the await whether or not the request succeeded.
        /// </summary>
        public async void ItemsSourceDataRequest()
        {
            IsIndicatorVisible = true;
            IsListVisible = !IsIndicatorVisible;

            await Task.Run(async () =>
            {
                // SP is passed by ref so request.RequestHanhTrinh can fill it with the server
                // reply.
                MDistrict_RS SP = new MDistrict_RS();
                var res = request.RequestHanhTrinh<MDistrict_RS, MDistrict_RQ>(ref SP, "/api/TrueData/GetDanhMucHuyen", new MDistrict_RQ()
                {
                    idReference = Provincial.id
                });
                // On any failure, saveList and ItemsSource keep the previous province's districts.
                if (res && SP.isSuccess && SP.Data != null)
                {
                    saveList = SP.Data;
                    // ItemsSource is bound to the view, so it is cleared and refilled on the main
                    // thread instead of inside the background task.
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        //update on main thread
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
        /// Clears and re-adds into the same collection, so the binding keeps its instance. Matching
        /// is a substring test on ten after lowercasing and RemoveSign4VietnameseString on both
        /// sides; for example, the key "AB" matches the ten value "xaby".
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
