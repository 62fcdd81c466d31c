/*
 * A view model for a product-journey screen. At construction it chooses NFC or barcode scanning
 * from the device's NFC state and subscribes to NFC tag messages. Each tag ID becomes a hex
 * string, which is sent to either the journey endpoint or the ACT card endpoint depending on
 * ACTCardOn. Each request first needs a device position, runs off the main thread, clears popups,
 * and then sets the result object and visibility flags on the main thread. A failed request yields
 * a placeholder with status -1, still shows the result panel, and calls an optional failure
 * callback.
 */
using GalteVio.Models.ACTCard;
using GalteVio.Models.ProductJourney;
using GalteVio.Views.Journey;
using GalteVio.Views.PopupView;
using Plugin.NFC;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using GalteVio.Models;
using GalteVio.Common.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using GalteVio.ViewModels.BindingContextExtend;
using Xamarin.CommunityToolkit.ObjectModel;
using System.Windows.Input;

namespace GalteVio.ViewModels.Journey
{
    public class VMProductLatestJouney : BindingExtent
    {
        bool _showResult;
        public bool ShowResult { set => SetProperty(ref _showResult, value); get => _showResult; }

        bool _showCardResult;
        public bool ShowCardResult { set => SetProperty(ref _showCardResult, value); get => _showCardResult; }

        bool _showScanStage;
        public bool ShowScanStage { set => SetProperty(ref _showScanStage, value); get => _showScanStage; }
        bool _showScanStageBarCode;

        public bool ShowScanStageBarCode { set => SetProperty(ref _showScanStageBarCode, value); get => _showScanStageBarCode; }

        bool _showButtonSelect;
        public bool ShowButtonSelect { set => SetProperty(ref _showButtonSelect, value); get => _showButtonSelect; }

        bool _isBarcodeScanning;
        public bool IsBarcodeScanning { set => SetProperty(ref _isBarcodeScanning, value); get => _isBarcodeScanning; }

        /// <summary>
        /// Raw NFC tag ID; its setter also fills StrStickID, which is the hex form every request
        /// sends.
        /// </summary>
        byte[] _stickID;
        public byte[] StickID
        {
            set
            {
                SetProperty(ref _stickID, value);
                StrStickID = CommonMethods.ByteArrayToHexString(_stickID);
            }
            get => _stickID;
        }
        /// <summary>
        /// Plain auto-property with no change notification; it is written only through the StickID
        /// setter and read by the request methods and ProductJourneyAction.
        /// </summary>
        public string StrStickID { get; set; }

        MThongTinViewHanhTrinh _thongTinHanhTrinh;
        public MThongTinViewHanhTrinh ThongTinHanhTrinh { set => SetProperty(ref _thongTinHanhTrinh, value); get => _thongTinHanhTrinh; }

        bool _ACTCardOn;
        public bool ACTCardOn
        {
            set => SetProperty(ref _ACTCardOn, value);
            get => _ACTCardOn;
        }
        MThongTinTheACT _thongTinTheACT;
        public MThongTinTheACT ThongTinTheACT
        {
            set => SetProperty(ref _thongTinTheACT, value);
            get => _thongTinTheACT;
        }
        public Command PointMap { set; get; }
        public ICommand ProductJourney { set; get; }
        public VMProductLatestJouney()
        {
            // RequestProductDetail runs for each byte[] published under this message name, so a
            // tag read elsewhere reaches this view model as its raw ID.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "NFCMessageReceived_ProductJourneyMainPage", RequestProductDetail);
            _thongTinHanhTrinh = new MThongTinViewHanhTrinh();
            PointMap = new Command(PointMapAction);
            ProductJourney = new AsyncCommand(ProductJourneyAction);
            // Three cases. With NFC supported and enabled, the NFC scan stage is shown and
            // listening starts. With NFC present but disabled, the barcode stage is shown with an
            // alert. Without NFC, only the barcode stage is shown. ShowButtonSelect is true in
            // every case.
            if (CrossNFC.IsSupported && CrossNFC.Current.IsAvailable)
            {
                if (CrossNFC.Current.IsEnabled)
                {
                    ShowScanStage = true;
                    ShowButtonSelect = true;
                    // ValidateNFC runs on a worker thread, while StartListening is sent back to
                    // the main thread; listening begins only if validation returns true.
                    Task.Run(() =>
                    {
                        if (CommonMethods.ValidateNFC())
                            Device.InvokeOnMainThreadAsync(() =>
                            {
                                CrossNFC.Current.StartListening();
                            });
                    });
                }
                else
                {
                    ShowScanStage = false;
                    ShowButtonSelect = true;
                    ShowScanStageBarCode = true;
                    Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("PleaseEnableNFCMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                }
            }
            else
            {
                ShowButtonSelect = true;
                ShowScanStage = false;
                ShowScanStageBarCode = true;
            }

        }



        async void PointMapAction()
        {
            // Reads Lat, Lng, name and record time from the current ThongTinHanhTrinh, so it
            // expects a journey result to be loaded before the map is opened.
            await PopupNavigation.Instance.PushAsync(new MapPopupPage((double)ThongTinHanhTrinh.Lat.Value, (double)ThongTinHanhTrinh.Lng.Value, ThongTinHanhTrinh.TenSanPham, ThongTinHanhTrinh.ThoiGianGhiDuLieu), true);

        }
        async Task ProductJourneyAction()
        {
            // The page closes itself (StopShowingCommand pops its popups or the page).
            var page = new ScanProductJourneyPage();
            await Application.Current.MainPage.Navigation.PushModalAsync(page);
            // Runs after the modal page has been pushed and passes the hex of the last NFC tag,
            // which is still null if no tag has been read.
            page.PageViewModel.RequestProductDetailString(StrStickID);
        }
        void RequestProductDetail(byte[] tagID)
        {
            // Setting StickID first also updates StrStickID, so whichever branch runs gets the hex
            // string for this tag. ACTCardOn picks the card lookup over the journey lookup.
            StickID = tagID;
            if (!ACTCardOn)
                RequestdetailJoumey(StrStickID);
            else
                RequestACTCard(StrStickID);
        }

        /// <summary>
        /// async void, so callers cannot await it; failures surface only through the result flags
        /// and FailedCallback. If no position is obtained, the method returns silently and changes
        /// nothing.
        /// </summary>
        public async void RequestdetailJoumey(string strStickID, Action FailedCallback = null)
        {
            try
            {
                var positionResponse = await CommonMethods.GetPosition(false);
                if (!positionResponse.responseState)
                {
                    return;
                }
                await Task.Run(async () =>
                {
                    var model = new MMThongTinViewHanhTrinh_RS();
                    // The request fills model through ref and returns a success flag. It sends the
                    // tag hex, device name and current coordinates.
                    var rs = request.RequestHanhTrinh(ref model, "/api/TrueData/ViewThongTinHanhTrinh", new MMThongTinViewHanhTrinh_RQ()
                    {
                        rfid = strStickID,
                        tenThietBi = DeviceInfo.Name,
                        lat = positionResponse.lat,
                        lng = positionResponse.lng,
                    });
                    // Popups are cleared both here and again on the main thread before the outcome
                    // is shown.
                    await PopupNavigation.Instance.PopAllAsync(true);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ExtensionMethods.CloseAllRgPopup();
                        // Success needs all four conditions: the call returned true, Data is
                        // non-null, isSuccess is set, and at least one item exists. Only the first
                        // item is displayed.
                        if (rs && model.Data != null && model.isSuccess && model.Data.Count > 0)
                        {
                            ThongTinHanhTrinh = model.Data.FirstOrDefault();
                            ShowScanStage = false;
                            ShowScanStageBarCode = false;
                            ShowResult = true;
                        }
                        else
                        {
                            // Status -1 marks a failed lookup. ShowResult is still set to true, so
                            // the result panel shows that state instead of the scan stage.
                            ThongTinHanhTrinh = new MThongTinViewHanhTrinh { TrangThaiHanhTrinh = -1 };
                            ShowScanStage = false;
                            ShowScanStageBarCode = false;
                            ShowResult = true;
                            FailedCallback?.Invoke();
                        }
                    });
                });
            }
            catch {
                // Catches exceptions from the position lookup or the background task. Exceptions
                // thrown inside the queued main-thread callback are not routed here.
                ThongTinHanhTrinh = new MThongTinViewHanhTrinh { TrangThaiHanhTrinh = -1 };
                ShowScanStage = false;
                ShowScanStageBarCode = false;
                ShowResult = true;
                FailedCallback?.Invoke();
            }
        }


        /// <summary>
        /// Follows the same flow as RequestdetailJoumey, but for ACT cards. A position is still
        /// required before the request, yet only the RFID is sent.
        /// </summary>
        public async void RequestACTCard(string strStickID, Action FailedCallback = null)
        {
            try
            {
                var positionResponse = await CommonMethods.GetPosition(false);
                if (!positionResponse.responseState)
                {
                    return;
                }
                await Task.Run(async () =>
                {
                    var model = new MXemTheACT_RS();
                    var rs = request.RequestHanhTrinh(ref model, "/api/TrueData/XemTheACT", new MXemTheACT_RQ()
                    {
                        RFID = strStickID
                    });
                    await PopupNavigation.Instance.PopAllAsync(true);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ExtensionMethods.CloseAllRgPopup();
                        // Uses the same four success conditions as the journey lookup. The first
                        // card record becomes ThongTinTheACT and the card result panel is shown.
                        if (rs && model.Data != null && model.isSuccess && model.Data.Count > 0)
                        {
                            ThongTinTheACT = model.Data.FirstOrDefault();
                            ShowScanStage = false;
                            ShowScanStageBarCode = false;
                            ShowCardResult = true;
                        }
                        else
                        {
                            // TrangThaiThe -1 is the card counterpart of the failed-journey
                            // placeholder. ShowCardResult is set to true so that failure state is
                            // displayed.
                            ThongTinTheACT = new MThongTinTheACT { TrangThaiThe = -1 };
                            ShowScanStage = false;
                            ShowScanStageBarCode = false;
                            ShowCardResult = true;
                            FailedCallback?.Invoke();
                        }
                    });
                });
            }
            catch
            {
                // Gives the same placeholder and flags as the failure branch, so an exception and
                // an unsuccessful response look the same to the view.
                ThongTinTheACT = new MThongTinTheACT { TrangThaiThe = -1 };
                ShowScanStage = false;
                ShowScanStageBarCode = false;
                ShowCardResult = true;
                FailedCallback?.Invoke();
            }
        }

    }
}
