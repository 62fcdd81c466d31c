using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using GalteVio.Common.Utils;
using GalteVio.Models.ACTCard;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;

namespace GalteVio.ViewModels.ACTCard
{
    /// <summary>
    /// View model for a list of records loaded once at construction, with one command that revokes
    /// a single entry after confirmation and another that pops the current page.
    /// </summary>
    public class VMACTCardList : BindingExtent
    {
        /// <summary>
        /// Debounce flag set by CheckBusy and cleared by a timer 500 ms later, so repeated taps
        /// within that window are ignored.
        /// </summary>
        bool IsBusy;
        private ObservableCollection<MThongTinTheACT> _itemSource;
        private ICommand _revokeCommand;
        private ICommand _closePageCommand;

        public VMACTCardList()
        {
            // Wires the commands and starts the list load, which runs in the background, so the
            // constructor returns before data arrives.
            Init();
        }
        public ObservableCollection<MThongTinTheACT> ItemSource
        {
            get => _itemSource;
            set => SetProperty(ref _itemSource, value);
        }

        public ICommand RevokeCommand { get => _revokeCommand; set => SetProperty(ref _revokeCommand, value); }
        public ICommand ClosePageCommand { get => _closePageCommand; set => SetProperty(ref _closePageCommand, value); }

        /// <summary>
        /// On Yes, a busy popup is shown, the revoke request is sent on a worker thread with the
        /// item's Id and the stored user Id, and the outcome is reported on the main thread.
        /// </summary>
        private void RevokeAction(MThongTinTheACT data)
        {
            if (CheckBusy())
            {
                return;
            }
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("ConfirmRevokeACTCardMessage"), App.translateMarkup.GetTranslate("NoButton"), App.translateMarkup.GetTranslate("YesButton"), async () =>
            {
                BusyPopupPage busyPopup = new BusyPopupPage();
                await busyPopup.PushOneRgPopup();

                await Task.Run(() =>
                {
                    // The null-conditional yields a null user id when the stored value is null.
                    var user_id = Application.Current.Properties["Id"]?.ToString();
                    MThuHoiTheACT_RS model = new MThuHoiTheACT_RS();
                    var rs = request.RequestHanhTrinh(ref model, "/api/TrueData/ThuHoiTheACT", new MThuHoiTheACT_RQ
                    {    
                        Id= data.Id,
                        Guiduser= user_id
                    });

                    // Popups and the bound collection are touched only on the main thread, so the
                    // result handling is marshalled there.
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        // Both the request result and the response flag must be true; otherwise
                        // the server's message is shown instead.
                        if (rs && model.isSuccess)
                        {
                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("ACTCardRevokeSuccessMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                            {
                                // The item leaves the list only when Close is tapped on the
                                // success popup, and the ObservableCollection notifies the bound
                                // view.
                                ItemSource.Remove(data);
                            }, FontSize: 14);
                        }
                        else
                        {
                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"), model.message, App.translateMarkup.GetTranslate("CloseButton"), () =>
                            {

                            }, FontSize: 14);
                        }

                        // The busy popup is removed in both branches.
                        busyPopup.RemoveRgPopup();
                    });
                });
            }, FontSize: 14);
        }

        /// <summary>
        /// Debounced the same way as revoke, so a double tap cannot pop two pages.
        /// </summary>
        private async void ClosePageAction()
        {
            if (CheckBusy())
            {
                return;
            }
            await Application.Current.MainPage.Navigation.PopAsync();
        }

        private void Init()
        {
            RevokeCommand = new Command<MThongTinTheACT>(RevokeAction);
            ClosePageCommand = new Command(ClosePageAction);
            ACTCardDataRequest();
        }

        private void ACTCardDataRequest()
        {
            BusyPopupPage busyPopup = new BusyPopupPage();
            busyPopup.PushOneRgPopup();

            Task.Run(() =>
            {
                MDanhSachTheACT_RS model = new MDanhSachTheACT_RS();
                var rs = request.RequestHanhTrinh(ref model, "api/TrueData/DanhSachTheACT", new MDanhSachTheACT_RQ
                {                   
                    Ma = null
                });

                Device.InvokeOnMainThreadAsync(() =>
                {
                    // A failed or empty result leaves ItemSource unchanged, which is null on the
                    // first load.
                    if (rs && model.isSuccess && model.Data.Count > 0)
                    {
                        ItemSource = new ObservableCollection<MThongTinTheACT>(model.Data);
                    }
                    busyPopup.RemoveRgPopup();
                });
            });
        }

        /// <summary>
        /// Returns true when called within 500 ms of an accepted call; otherwise it marks busy and
        /// returns false. Example: taps at 0 ms and 300 ms run only the first, while a tap at 600
        /// ms runs again.
        /// </summary>
        bool CheckBusy()
        {
            if (IsBusy)
            {
                return true;
            }
            IsBusy = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                IsBusy = false;
                // Returning false stops the timer after a single tick.
                return false;
            });
            return false;
        }
    }

}
