/*
 * Runs a popup that lets the user pick either a network point or a saved customer, or ask for a
 * walk-in or new customer, and reports the choice through ResultEvent. The constructor keeps the
 * two incoming lists as unfiltered originals and copies their items into the bound
 * ObservableCollections. Tap commands expand one item and record it as the selection, and taking
 * one kind clears the other kind. Setting SearchText refilters both visible lists from the
 * originals. Confirm, walk-in and create commands raise ResultEvent and ask Rg.Plugins.Popup to
 * pop the page.
 */
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.ViewModels;
using GalteVio.ViewModels.BindingContextExtend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    public class VMSelectCustomer : BindingExtent
    {
        /// <summary>
        /// After any tap, at most one of TruePointSelected and CustomerSelected is non-null,
        /// because each tap action nulls the other one.
        /// </summary>
        MInfoDanhMuc TruePointSelected;
        /// <summary>
        /// The unfiltered list that Search always filters from, so a new search starts from the
        /// full list rather than from the previous result. The caller's list instance is kept
        /// rather than copied.
        /// </summary>
        List<MInfoDanhMuc> TruePointHeThongListOrigin;
        ObservableCollection<MInfoDanhMuc> _truePointHeThongList;
        public ObservableCollection<MInfoDanhMuc> TruePointHeThongList
        {
            get => _truePointHeThongList;
            set => SetProperty(ref _truePointHeThongList, value);
        }
        MCustomer CustomerSelected;
        List<MCustomer> CustomerListOrigin;
        ObservableCollection<MCustomer> _customerList;
        public ObservableCollection<MCustomer> CustomerList
        {
            get => _customerList;
            set => SetProperty(ref _customerList, value);
        }
        /// <summary>
        /// Search runs on every set, whether or not SetProperty reports a change.
        /// </summary>
        string _searchText = "";
        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                Search(value);
            }
        }
        /// <summary>
        /// Only Search changes this flag and IsVisibleCustomer. Each one goes false when its list
        /// has no match.
        /// </summary>
        bool _isVisibleTruePoint = true;
        public bool IsVisibleTruePoint
        {
            get => _isVisibleTruePoint;
            set { SetProperty(ref _isVisibleTruePoint, value); }
        }
        bool _isVisibleCustomer = true;
        public bool IsVisibleCustomer
        {
            get => _isVisibleCustomer;
            set { SetProperty(ref _isVisibleCustomer, value); }
        }
        /// <summary>
        /// Either tap action sets this to true, and the walk-in action sets it to false.
        /// LoadInitData leaves it at its default of false.
        /// </summary>
        bool _isEnableConfirm;
        public bool IsEnableConfirm
        {
            get => _isEnableConfirm;
            set { SetProperty(ref _isEnableConfirm, value); }
        }
        /// <summary>
        /// Null arguments become empty lists in LoadInitData. The commands are created before the
        /// data is loaded.
        /// </summary>
        public VMSelectCustomer(List<MInfoDanhMuc> truePointHeThong = null, List<MCustomer> khachhang = null)
        {
            TapTruePointCommand = new Command<MInfoDanhMuc>(TapTruePointAction);
            TapCustomerCommand = new Command<MCustomer>(TapCustomerAction);
            TapOtherCustomerCommand = new Command(TapOtherCustomerAction);
            CreateCustomerCommand = new Command(CreateCustomerAction);
            ConfirmCustomerSelectCommand = new Command(ConfirmCustomerSelectAction);
            
            LoadInitData(truePointHeThong, khachhang);
        }
        /// <summary>
        /// The sender argument carries a SelectCustomerPopup.ItemSelected value, not this view
        /// model.
        /// </summary>
        public event EventHandler<MCustomer> ResultEvent;

        ICommand _tapTruePointCommand;
        public ICommand TapTruePointCommand
        {
            get => _tapTruePointCommand;
            set => SetProperty(ref _tapTruePointCommand, value);
        }

        ICommand _tapCustomerCommand;
        public ICommand TapCustomerCommand
        {
            get => _tapCustomerCommand;
            set => SetProperty(ref _tapCustomerCommand, value);
        }

        ICommand _confirmCustomerSelectCommand;
        public ICommand ConfirmCustomerSelectCommand
        {
            get => _confirmCustomerSelectCommand;
            set => SetProperty(ref _confirmCustomerSelectCommand, value);
        }

        ICommand _createCustomerCommand;
        public ICommand CreateCustomerCommand
        {
            get => _createCustomerCommand;
            set => SetProperty(ref _createCustomerCommand, value);
        }

        ICommand _tapOtherCustomerCommand;
        public ICommand TapOtherCustomerCommand
        {
            get => _tapOtherCustomerCommand;
            set => SetProperty(ref _tapOtherCustomerCommand, value);
        }

        void TapTruePointAction(MInfoDanhMuc item)
        {
            // Folds every original item, including any hidden by the current filter, so at most
            // one point stays expanded. The items are the same instances shown in
            // TruePointHeThongList, so the view sees the new State.
            foreach (MInfoDanhMuc item1 in TruePointHeThongListOrigin)
            {
                item1.State = MInfoDanhMuc.DanhMucLayoutState.FoldState;
            }
            if (item.State == MInfoDanhMuc.DanhMucLayoutState.FoldState)
            {
                item.State = MInfoDanhMuc.DanhMucLayoutState.ExpandedState;
            }
            else
            {
                item.State = MInfoDanhMuc.DanhMucLayoutState.FoldState;
            }
            TruePointSelected = item;

            // Taking a point drops any customer selection and folds its row, so confirm cannot
            // report both.
            if (CustomerSelected != null)
            {
                CustomerSelected.State = MCustomer.CustomerLayoutState.FoldState;
                CustomerSelected = null;
            }

            IsEnableConfirm = true;
        }

        void TapCustomerAction(MCustomer item)
        {
            foreach (MCustomer item1 in CustomerListOrigin)
            {
                item1.State = MCustomer.CustomerLayoutState.FoldState;
            }
            if (item.State == MCustomer.CustomerLayoutState.FoldState)
            {
                item.State = MCustomer.CustomerLayoutState.ExpandedState;
            }
            else
            {
                item.State = MCustomer.CustomerLayoutState.FoldState;
            }
            CustomerSelected = item;
            // Taking a customer drops any point selection, mirroring TapTruePointAction.
            if (TruePointSelected != null)
            {
                TruePointSelected.State = MInfoDanhMuc.DanhMucLayoutState.FoldState;
                TruePointSelected = null;
            }

            IsEnableConfirm = true;
        }
        /// <summary>
        /// The ResultEvent sender is a SelectCustomerPopup.ItemSelected: Customer for a saved
        /// customer, TruePoint for a network point, AddNew for a new-customer request. A point is
        /// wrapped as an MCustomer carrying only ID and HoTen. With nothing selected, confirm does
        /// nothing and the popup stays open.
        /// </summary>
        void ConfirmCustomerSelectAction()
        {
            if (CustomerSelected != null)
            {
                // A saved customer takes priority: this branch is checked first, so the point
                // branch only runs when no customer is selected.
                ResultEvent?.Invoke(SelectCustomerPopup.ItemSelected.Customer, CustomerSelected);
                // PopAsync is not awaited. The event handlers have already run by the time the pop
                // is requested.
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else if (TruePointSelected != null)
            {
                ResultEvent?.Invoke(SelectCustomerPopup.ItemSelected.TruePoint, new MCustomer() { ID = TruePointSelected.Id, HoTen = TruePointSelected.Ten });
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
        }
        void CreateCustomerAction()
        {
            // Here the pop is requested before the event is raised, the reverse of the confirm
            // order. Neither step is awaited.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            ResultEvent?.Invoke(SelectCustomerPopup.ItemSelected.AddNew, new MCustomer());
        }
        /// <summary>
        /// The walk-in choice clears both selections and reports an empty MCustomer as Customer,
        /// the same as a saved customer.
        /// </summary>
        void TapOtherCustomerAction()
        {
            if (TruePointSelected != null)
            {
                TruePointSelected.State = MInfoDanhMuc.DanhMucLayoutState.FoldState;
                TruePointSelected = null;
            }
            if (CustomerSelected != null)
            {
                CustomerSelected.State = MCustomer.CustomerLayoutState.FoldState;
                CustomerSelected = null;
            }
            IsEnableConfirm = false;

            ResultEvent?.Invoke(SelectCustomerPopup.ItemSelected.Customer, new MCustomer());
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        void LoadInitData(List<MInfoDanhMuc> truePointHeThongs = null, List<MCustomer> customers = null)
        {
            // The caller's lists are used directly when given, so State changes made by the tap
            // actions show on the caller's items too.
            TruePointHeThongListOrigin = truePointHeThongs ?? new List<MInfoDanhMuc>();
            CustomerListOrigin = customers ?? new List<MCustomer>();

            TruePointHeThongList = new ObservableCollection<MInfoDanhMuc>();
            CustomerList = new ObservableCollection<MCustomer>();           

            if (TruePointHeThongListOrigin != null)
            {
                foreach (MInfoDanhMuc item in TruePointHeThongListOrigin)
                {
                    TruePointHeThongList.Add(item);
                    // If several items arrive expanded, the last one wins. A point and a customer
                    // can both be preselected here, and confirm then reports the customer.
                    if (item.State == MInfoDanhMuc.DanhMucLayoutState.ExpandedState)
                    {
                        TruePointSelected = item;
                    }
                }
            }
            if (CustomerListOrigin != null)
            {
                foreach (MCustomer item in CustomerListOrigin)
                {
                    CustomerList.Add(item);
                    if (item.State == MCustomer.CustomerLayoutState.ExpandedState)
                    {
                        CustomerSelected = item;
                    }
                }
            }
           
        }
        /// <summary>
        /// Filters both lists on each SearchText change. Matching is a case-insensitive substring
        /// test, so an empty search matches every item and refills both lists in full. The point
        /// list matches on Ten only, which is null-guarded the way the customer fields are.
        /// </summary>
        void Search(string searchValue)
        {
            // For example, the value "Ab" becomes "ab". A customer with HoTen "Abc" and a null
            // SoDienThoai then matches, since the null is replaced by "" and "abc" contains "ab".
            searchValue = searchValue.ToLower();
            List<MInfoDanhMuc> listTruePointHeThongFind
                = TruePointHeThongListOrigin.FindAll((MInfoDanhMuc m) => m.Ten.IsNullOrEmptyThen("").ToLower().Contains(searchValue));
            List<MCustomer> listCustomerFind
                = CustomerListOrigin.FindAll((MCustomer m) =>
                    m.HoTen.IsNullOrEmptyThen("").ToLower().Contains(searchValue)
                    || m.SoDienThoai.IsNullOrEmptyThen("").ToLower().Contains(searchValue)
                    || m.DiaChi.IsNullOrEmptyThen("").ToLower().Contains(searchValue)
                    || m.Email.IsNullOrEmptyThen("").ToLower().Contains(searchValue)
                );
            // Both visible lists are emptied and refilled with the same item instances. An
            // expanded or selected item that matches again keeps its State and its selection, and
            // a selection that is filtered out stays selected.
            TruePointHeThongList.Clear();
            CustomerList.Clear();

            // A list with no matches hides its whole section instead of showing an empty list.
            if (listTruePointHeThongFind != null && listTruePointHeThongFind.Count > 0)
            {
                IsVisibleTruePoint = true;
                foreach (MInfoDanhMuc item in listTruePointHeThongFind)
                {
                    TruePointHeThongList.Add(item);
                }
            }
            else
            {
                IsVisibleTruePoint = false;
            }
            // Customer visibility is decided separately, so one section can be shown while the
            // other is hidden.
            if (listCustomerFind != null && listCustomerFind.Count > 0)
            {
                IsVisibleCustomer = true;
                foreach (MCustomer item in listCustomerFind)
                {
                    CustomerList.Add(item);
                }
            }
            else
            {
                IsVisibleCustomer = false;
            }
        }
    }
}
