/*
 * Backs a ward picker popup. Setting District fetches that district's wards on a background
 * thread, caches them in saveList and copies them into the bound ItemsSource on the main thread.
 * KeyChanged filters the cached wards locally without another request. ItemSelectedCommand raises
 * ItemSelected with the ward as sender. The busy indicator and the list are toggled as opposites
 * around each load, so the view shows only one of them at a time.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Models.Category;
using GalteVio.ViewModels.BindingContextExtend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Popup
{
    public class VMSelectedWard : BindingExtent
    {
        /// <summary>
        /// Cache of the last successful load. It is null before any load succeeds, and then search
        /// is a no-op.
        /// </summary>
        List<MWard> saveList;
        private MDistrict _district;
        private ObservableCollection<MWard> _itemsSource;
        private bool _isListVisible;
        private string _keyChanged = string.Empty;
        /// <summary>
        /// True initially so the indicator covers the time before District is set and loaded.
        /// </summary>
        private bool _isIndicatorVisible = true;


        public VMSelectedWard()
        {
            _itemsSource = new ObservableCollection<MWard>();

            // Maps the tapped MWard to ItemSelectedAction; no load starts until District is set.
            ItemSelectedCommand = new Command<MWard>(ItemSelectedAction);
        }

        public event EventHandler ItemSelected;
        public ICommand ItemSelectedCommand { get; set; }

        /// <summary>
        /// Each assignment triggers ItemsSourceDataRequest, so changing the district reloads the
        /// wards for the new id.
        /// </summary>
        public MDistrict District
        {
            get { return _district; }
            set
            {
                _district = value;
                OnPropertyChanged();
                ItemsSourceDataRequest();
            }
        }
        public ObservableCollection<MWard> ItemsSource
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
        /// Stores the text, notifies the binding, then filters on the same call.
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
        /// Passes the ward as sender with empty args; subscribers cast sender to MWard.
        /// </summary>
        public void ItemSelectedAction(MWard item)
        {
            ItemSelected?.Invoke(item, EventArgs.Empty);
        }
        /// <summary>
        /// The indicator is on and the list hidden until the background work ends, then the
        /// reverse, regardless of the request outcome.
        /// </summary>
        public async void ItemsSourceDataRequest()
        {
            IsIndicatorVisible = true;
            IsListVisible = !IsIndicatorVisible;

            await Task.Run(async () =>
            {
                MWard_RS SP = new MWard_RS();
                // The request carries District.id as idReference, so the server returns only that
                // district's wards.
                var res = request.RequestHanhTrinh<MWard_RS, MWard_RQ>(ref SP, "/api/TrueData/GetDanhMucXa", new MWard_RQ()
                {
                    idReference = District.id
                });
                // When any of the three checks fails, the previous district's wards remain in both
                // saveList and ItemsSource.
                if (res && SP.isSuccess && SP.Data != null)
                {
                    saveList = SP.Data;
                    // The bound collection is changed on the main thread, and the outer task waits
                    // for that to finish.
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
        /// Rebuilds ItemsSource in place from saveList, keeping items whose normalized, lowercased
        /// ten contains the normalized, lowercased key; for example, "DONG" matches a ten value
        /// containing "dong".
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
