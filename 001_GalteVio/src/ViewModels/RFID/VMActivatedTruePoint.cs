/*
 * Activates an NFC-scanned tag under a name the user types. The constructor opens the scan page
 * modally, and one handler serves both its result and close events: a scanned ID is kept in
 * RfidDinhDanh and the action area replaces the hand prompt, while a close result pops a page
 * instead. The ActiveTruePoint command then checks the name and reads the device position. It
 * posts tag, coordinates, user Id and name on a worker thread, then returns to the main thread to
 * report the outcome and, on success, leave the page.
 */
using GalteVio.Common.Markups;
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Service.Interface;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.PopupView;
using GalteVio.Views.RFIDResult;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using static Xamarin.Forms.Application;

namespace GalteVio.ViewModels.RFID
{
    public class VMActivatedTruePoint : BindingExtent
    {
        #region Parameter

        /// <summary>
        /// Filled only after CommonMethods.GetPosition succeeds inside ActivatedTruePointAction;
        /// both stay 0 until then.
        /// </summary>
        private double Lat = 0;
        private double Lng = 0;

        private IDeviceLocation ckeckLocation;

        /// <summary>
        /// Invoked, if a view has assigned it, when activation is tried with an empty name, so the
        /// name entry can take focus.
        /// </summary>
        public Action FocusNameStore;
        private bool _isViewAction = false;
        private string _nameStore;
        /// <summary>
        /// Tag ID handed over by the scan page's ResultEvent; stays empty until a scan arrives and
        /// is sent as Rfid.
        /// </summary>
        private string RfidDinhDanh = string.Empty;
        public int maDinhDanh = 1;

        private bool _isShowhand = true;
        #endregion

        #region Properties

        /// <summary>
        /// Starts true; the scan result sets it false and IsViewAction to its opposite, so the two
        /// flags show opposite states.
        /// </summary>
        public bool IsShowHand
        {
            get => _isShowhand;
            set => SetProperty(ref _isShowhand, value);
        }
        public bool IsViewAction
        {
            get => _isViewAction;
            set => SetProperty(ref _isViewAction, value);
        }
        public string NameStore
        {
            get => _nameStore;
            set => SetProperty(ref _nameStore, value);
        }
        #endregion

        #region Command
        public ICommand ActiveTruePoint { get; set; }
        #endregion

        #region constructor

        public VMActivatedTruePoint()
        {
            var loc_How_To_Scan_Mifare_Tag = new XCTTranslateMarkup();
            var hFRFIDResultPage = new HFRFIDResultPage(loc_How_To_Scan_Mifare_Tag.GetTranslate("HowToScanTruePointByNFC"), "");
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(hFRFIDResultPage);
            // The sender acts as a marker: a sender whose text is "Close" means the user left
            // without scanning, and anything else means e carries the scanned tag ID.
            EventHandler<string> onResult = (s, e) =>
            {
                if (s.ToString() == "Close")
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                else
                {
                    RfidDinhDanh = e.ToString();
                    IsShowHand = false;
                    IsViewAction = !IsShowHand;
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                }
            };
            hFRFIDResultPage.ResultEvent += onResult;
            // The scan page's back button and back key raise CloseEvent; it reaches the "Close" branch.
            hFRFIDResultPage.CloseEvent += (s, e) => onResult("Close", null);
            ckeckLocation = DependencyService.Get<IDeviceLocation>();
            ActiveTruePoint = new AsyncCommand(ActivatedTruePointAction);
        }

        #endregion

        #region Functions
        /// <summary>
        /// Guarded by NameStore: a null or empty name shows a prompt and focuses the entry instead
        /// of contacting the server.
        /// </summary>
        private async Task ActivatedTruePointAction()
        {
            if (!string.IsNullOrEmpty(NameStore))
            {
                BusyPopupPage popup = new BusyPopupPage();
                // If no position is obtained the method returns before the busy popup is pushed,
                // so no popup is left open and nothing is sent.
                var (isSucces, latitude, longitude) = await CommonMethods.GetPosition(true);
                if (!isSucces)
                    return;
                Lat = latitude;
                Lng = longitude;
                await PopupNavigation.Instance.PushAsync(popup);
                // The blocking request runs off the UI thread; mactivatedTruePoint is filled
                // through the ref parameter, and rs reports whether the call itself went through.
                await Task.Run(() =>
                {
                    var mactivatedTruePoint = new MBase();
                    // GuidUser comes from the application's stored "Id" property, and DinhDanh is
                    // always sent as null from here.
                    bool rs = request.RequestHanhTrinh(ref mactivatedTruePoint, "/api/TrueData/ActiveTruePoint", new ActivatedTruePoint_RQ()
                    {
                        Rfid = RfidDinhDanh,
                        Lng = Lng,
                        Lat = Lat,
                        DinhDanh = null,
                        GuidUser = Current.Properties["Id"]?.ToString(),
                        TenDinhDanh = NameStore
                    });

                    // UI work must return to the main thread: the busy popup is removed first,
                    // then the alert shows the translated success text or the server's own
                    // message.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await popup.RemoveRgPopup();
                        await Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), mactivatedTruePoint.isSuccess ? App.translateMarkup.GetTranslate("ActivateSuccessMessage") : mactivatedTruePoint.message, App.translateMarkup.GetTranslate("CloseButton"));
                        // The page is left only when both rs and the server's isSuccess flag are
                        // true; otherwise the user stays on the page and can retry.
                        if (rs && mactivatedTruePoint.isSuccess)
                            await Current.MainPage.Navigation.PopAsync();
                    });
                });

            }
            else
            {
                await Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("PleaseEnterTruePointNameMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                FocusNameStore?.Invoke();
            }
        }


        #endregion
    }
    /// <summary>
    /// Request body for the activation call, filled field by field in ActivatedTruePointAction with
    /// TenDinhDanh carrying the typed name.
    /// </summary>
    public class ActivatedTruePoint_RQ
    {
        public string Rfid { get; set; }
        public double Lng { get; set; }
        public double Lat { get; set; }
        public int? DinhDanh { get; set; }
        public string TenDinhDanh { get; set; }
        public string GuidUser { get; set; }
    }
}
