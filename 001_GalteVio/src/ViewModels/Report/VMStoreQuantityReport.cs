/*
 * Drives a stock-quantity report screen where the user picks a location, a date range and a report
 * type, then loads product rows from the server. The location list is fetched the first time the
 * picker opens, kept in TruePointList, and shown in a combobox popup whose selection sets
 * TruePointSelected and its display text. ConfirmAction checks that a location is chosen and that
 * the start date is not after the end date, then queries on a pool thread and replaces ProductList
 * on the main thread. CheckBusy gives a one-second lockout shared by the picker, confirm and close
 * actions, so rapid taps are ignored. The constructor preselects the current location from Setting
 * when there is one.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Models.Report;
using GalteVio.Models.SuperUser;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Report
{
    public class VMStoreQuantityReport : BindingExtent
    {
        /// <summary>
        /// Debounce flag owned by CheckBusy; it is true for one second after an accepted action.
        /// </summary>
        private bool IsBusy =false;
        private MInfoDanhMuc _truePointSelected;
        private List<MInfoDanhMuc> _truePointList;
        private string apiGetTruePointList = "/api/TrueData/GetTruePointXemThongTinKho";
        private string apiGetThongTinKhoList = "/api/TrueData/GetThongTinKho";
        /// <summary>
        /// Placeholder text shown while no location is selected; the TruePointSelected setter
        /// restores the same key when it is set to null.
        /// </summary>
        private string _truePointSelectedText = App.translateMarkup.GetTranslate("TruePointLocationTitle");
        private DateTime? _fromDate = DateTime.Today;
        /// <summary>
        /// Uses the same dd/MM/yyyy format as the FromDate setter, so the initial text matches what
        /// later edits produce.
        /// </summary>
        private string _fromDateText = DateTime.Now.ToString("dd/MM/yyyy");
        private DateTime? _toDate = DateTime.Today;
        private string _toDateText = DateTime.Now.ToString("dd/MM/yyyy");
        private List<MStoreQuantityReport> _productList = new List<MStoreQuantityReport>();
        private bool _isRefresingProductList;
        /// <summary>
        /// ConfirmAction sends IsXuatKho as true only when this is "1", and any other value sends
        /// false.
        /// </summary>
        private string _reportType = "0";

        private ICommand _openTruePointSelectCommand;
        private ICommand _resetParamCommand;
        private ICommand _confirmCommand;
        private ICommand _refreshCommand;
        private ICommand _pageCloseCommand;
        public VMStoreQuantityReport()
        {
            OpenTruePointSelectCommand = new Command(OpenTruePointSelectAction);
            ConfirmCommand = new Command(ConfirmAction);
            ResetParamCommand = new Command(ResetParamAction);
            PageCloseCommand = new Command(PageCloseAction);


            // Preselecting copies the current location's Id and its DinhDanh as the display name,
            // which also updates TruePointSelectedText through the setter.
            if (Setting.Instance.CurrentTruePoint != null)
            {
                TruePointSelected = new MInfoDanhMuc() { Id = Setting.Instance.CurrentTruePoint.Id, Ten = Setting.Instance.CurrentTruePoint.DinhDanh };
            }
            
        }

        /// <summary>
        /// Private, so only the constructor and the picker callback change it, and its setter keeps
        /// TruePointSelectedText in step.
        /// </summary>
        private MInfoDanhMuc TruePointSelected
        {
            get => _truePointSelected;
            set
            {
                SetProperty(ref _truePointSelected, value);
                if (value != null)
                {
                    TruePointSelectedText = value.Ten;
                }
                else
                {
                    TruePointSelectedText = App.translateMarkup.GetTranslate("TruePointLocationTitle");
                }
            }
        }
        public string TruePointSelectedText
        {
            get => _truePointSelectedText;
            set => SetProperty(ref _truePointSelectedText, value);
        }

        public List<MInfoDanhMuc> TruePointList
        {
            get => _truePointList;
            set => SetProperty(ref _truePointList, value);
        }
        public DateTime? FromDate
        {
            get => _fromDate;
            set
            {
                SetProperty(ref _fromDate, value);
                // The text is rebuilt from the new value so the displayed date always follows the
                // bound DateTime.
                FromDateText = FromDate.Value.ToString("dd/MM/yyyy");
            }
        }
        public string FromDateText
        {
            get => _fromDateText;
            set => SetProperty(ref _fromDateText, value);
        }
        public DateTime? ToDate
        {
            get => _toDate;
            set
            {
                SetProperty(ref _toDate, value);
                ToDateText = ToDate.Value.ToString("dd/MM/yyyy");
            }
        }
        public string ToDateText
        {
            get => _toDateText;
            set => SetProperty(ref _toDateText, value);
        }
        public List<MStoreQuantityReport> ProductList
        {
            get => _productList;
            set => SetProperty(ref _productList, value);
        }
        public bool IsRefresingProductList
        {
            get => _isRefresingProductList;
            set => SetProperty(ref _isRefresingProductList, value);
        }
        public string ReportType
        {
            get => _reportType;
            set => SetProperty(ref _reportType, value);
        }

        public ICommand OpenTruePointSelectCommand
        {
            get => _openTruePointSelectCommand;
            set => SetProperty(ref _openTruePointSelectCommand, value);
        }

        public ICommand ResetParamCommand
        {
            get => _resetParamCommand;
            set => SetProperty(ref _resetParamCommand, value);
        }

        public ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set => SetProperty(ref _confirmCommand, value);
        }

        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            set => SetProperty(ref _refreshCommand, value);
        }

        public ICommand PageCloseCommand
        {
            get => _pageCloseCommand;
            set => SetProperty(ref _pageCloseCommand, value);
        }

        private async void OpenTruePointSelectAction()
        {
            
            // A second tap within one second of an accepted action returns here and does nothing.
            if (CheckBusy()) return;

            var busyPopup = new BusyPopupPage();
            await busyPopup.PushOneRgPopup();
            await Task.Run(() =>
            {
                // The list is fetched only while it is null or empty, so later opens reuse it, and
                // a failed fetch leaves it empty so the next open tries again.
                if ((TruePointList == null) || (TruePointList.Count <= 0))
                {
                    var Model = new MInfoDanhMuc_RS();
                    var rs = request.RequestHanhTrinh(ref Model, apiGetTruePointList, new SuperUser_RQ()
                    {

                        TruePoint = null,
                        GuidUser = Application.Current.Properties["Id"]?.ToString(),
                        ForManager = Application.Current.Properties["ForManager"]?.ToString()
                    });
                    if (rs && Model.isSuccess && (Model.data != null))
                    {
                        TruePointList = Model.data;
                    }
                }

                // The popup is created on the main thread, and the busy popup is removed only
                // after the picker has been pushed.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    var popup = new SimpleComboboxPopupPage(TruePointList, App.translateMarkup.GetTranslate("TruePointLocationTitle"));
                    // Picking an item assigns TruePointSelected, whose setter updates the
                    // displayed location name.
                    popup.ItemSelect += (s, v) => TruePointSelected = v;
                    popup.PushOneRgPopup();

                    await busyPopup.RemoveRgPopup();
                });
            });
        }
        private async void ConfirmAction()
        {
            if (CheckBusy()) return;
            // Validation failures also clear IsRefresingProductList so a refresh indicator bound
            // to it stops.
            if (TruePointSelected == null)
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("PleaseSelectPlaceMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                IsRefresingProductList = false;
                return;
            }
            // Equal dates pass, but a start date one day after the end date is rejected, and the
            // check is skipped if either date is null.
            if ((FromDate != null) && (ToDate != null) && (FromDate > ToDate))
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("DateInvalidMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                IsRefresingProductList = false;
                return;
            }
            var busyPopup = new BusyPopupPage();
            await busyPopup.PushOneRgPopup();

            await Task.Run(() =>
            {
                var Model = new MStoreQuantityReport_RS();
                // The request carries the selected location's Id, both dates and the report type
                // flag.
                var rs = request.RequestHanhTrinh(ref Model, apiGetThongTinKhoList, new MStoreQuantityReport_RQ()
                {
                    GuidTruePoint = TruePointSelected.Id,
                    TuNgay = FromDate,
                    DenNgay = ToDate,
                    IsXuatKho = ReportType == "1"
                });
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    // On success a new list instance is assigned, which raises the change for the
                    // bound view; otherwise the server message is shown and the old rows stay.
                    if (rs && Model.Data != null)
                    {
                        ProductList.Clear();
                        ProductList = Model.Data;
                    }
                    else
                    {
                        new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                    }
                    // Runs on both branches, so the busy popup and the refresh flag are always
                    // cleared after a request finishes.
                    await busyPopup.RemoveRgPopup();
                    IsRefresingProductList = false;

                });
            });
        }
        /// <summary>
        /// Only the dates are reset, and the location and report type keep their values.
        /// </summary>
        private void ResetParamAction()
        {
            FromDate = DateTime.Today;
            ToDate = DateTime.Today;
        }
        private void PageCloseAction()
        {
            if (CheckBusy()) return;
            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Returns true while locked; otherwise it locks and schedules a one-shot unlock. For
        /// example, taps at 0 s and 1.2 s are both accepted, but a tap at 0.5 s is ignored.
        /// </summary>
        private bool CheckBusy()
        {
            if (IsBusy) return true;// Don't accept the next input
            IsBusy = true;
            //wait for push navigator animation and new page loaded.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                IsBusy = false; // Accept inputs again
                return false; // Returns false if the timer should be stopped, or true to keep repeating.
            });
            return false;

        }
    }
}
