/*
 * Runs the screen that looks up a product's journey from a tag identifier and shows the result.
 * The constructor checks NFC support and picks either the NFC scan stage or the barcode stage. A
 * byte[] message published under "NFCMessageReceivedDemo" calls RequestProductDetail, and a caller
 * with a string identifier calls RequestProductDetailString. Both show a busy popup, post the
 * identifier to the journey API on a background task, and then fill the journey, related-product
 * and about-us data on the main thread. On no data they show an alert and return to the scan stage
 * instead. StopShowingAction ends the subscription and closes any popups.
 */
using Newtonsoft.Json;
using GalteVio.Common.Utils;
using GalteVio.Models.Demo;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.Demo;
using GalteVio.Views.PopupView;
using Plugin.NFC;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace GalteVio.ViewModels.Demo
{
    public class VMScanProductJourney : BindingExtent
    {
        
        /// <summary>
        /// Registers the message handler and commands first, then sets the stage flags for one of
        /// three device states: NFC ready, NFC turned off, or NFC unsupported or unavailable.
        /// </summary>
        public VMScanProductJourney()
        {
            //nếu người dùng không chọn sản phẩm
            ShowResult = false;

            // Every byte[] published under this key is handled as a scanned tag ID until
            // StopShowingAction unsubscribes.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "NFCMessageReceivedDemo", RequestProductDetail);
            StopShowingCommand = new Command(this.StopShowingAction);
            GPSTappedCommand = new Command<MHanhTrinhSanPham>(this.GPSTappedAction);

            #region  Check điện thoại có hổ trợ NFC không
            // Both checks must pass before IsEnabled is read. If either fails, the barcode stage
            // is shown instead.
            if (CrossNFC.IsSupported == true && CrossNFC.Current.IsAvailable == true)
            {
                #region Check nếu đt có bật NFC chưa
                if (CrossNFC.Current.IsEnabled == true)
                {
                    ShowScanStage = true;
                    ShowButtonSelect = true;

                    // Listening is started on a thread-pool task, so the constructor returns
                    // without waiting for it.
                    Task.Run(() =>
                    {
                        CrossNFC.Current.StartListening();
                    });
                }
                else
                {
                    // NFC exists but is switched off. The barcode stage is shown with a black
                    // title, and an alert asks the user to turn NFC on in the phone settings.
                    ShowScanStage = false;
                    ShowButtonSelect = false;
                    ShowScanStageBarCode = true;
                    ColorTitle = Color.Black;
                    Application.Current.MainPage.DisplayAlert("Thông báo", "Bạn chưa bật kết nối NFC, vui long vào cài đặt điện thoại để bật", "Đóng");
                }
                #endregion

            }
            else
            {
                // No usable NFC. The barcode stage is shown without an alert, and the title uses
                // the same hex color the result screens set.
                ShowButtonSelect = false;
                ShowScanStage = false;
                ShowScanStageBarCode = true;
                ColorTitle = Color.FromHex("#ed2226");

            }

            #endregion
        }

        private bool _showResult = false;

        public bool ShowResult
        {
            get { return _showResult; }
            set => SetProperty(ref _showResult, value);
        }

        private bool _showScanStage = false;

        public bool ShowScanStage
        {
            get { return _showScanStage; }
            set => SetProperty(ref _showScanStage, value);
        }

        private bool _showScanStageBarCode = false;

        public bool ShowScanStageBarCode
        {
            get { return _showScanStageBarCode; }
            set => SetProperty(ref _showScanStageBarCode, value);
        }

        private bool _showButtonSelect = false;

        public bool ShowButtonSelect
        {
            get { return _showButtonSelect; }
            set => SetProperty(ref _showButtonSelect, value);
        }

        private byte[] _stickID = null;
        /// <summary>
        /// Setting the bytes also refreshes StrStickID through CommonMethods.ByteArrayToHexString.
        /// That string, not the bytes, is what the API request sends.
        /// </summary>
        public byte[] StickID
        {
            get { return _stickID; }
            set 
            { 
                SetProperty(ref _stickID, value);
                StrStickID = CommonMethods.ByteArrayToHexString(_stickID);
            }
        }

        /// <summary>
        /// Plain auto-property, so changing it raises no PropertyChanged and bound views are not
        /// told.
        /// </summary>
        public string StrStickID { get; set; }

        public MVeChungToi _veChungToi = null;
        public MVeChungToi VeChungToi
        {
            get { return _veChungToi; }
            set => SetProperty(ref _veChungToi, value);
        }

        private bool _showVeChungToi = false;

        public bool ShowVeChungToi
        {
            get { return _showVeChungToi; }
            set => SetProperty(ref _showVeChungToi, value);
        }

        private string _productName = "";
        public string ProductName
        {
            get { return _productName ; }
            set => SetProperty(ref _productName, value);
        }

        private string _productDescription = "";
        public string ProductDescription
        {
            get { return _productDescription; }
            set => SetProperty(ref _productDescription, value);
        }

        private Color _colorTitle = Color.Black;
        public Color ColorTitle
        {
            get { return _colorTitle; }
            set => SetProperty(ref _colorTitle, value);
        }

        /// <summary>
        /// A successful lookup replaces this with a new, empty collection before adding items.
        /// Results from an earlier scan are therefore discarded, not merged.
        /// </summary>
        private ObservableCollection<MHanhTrinhSanPham> _scheduleItemsSource;

        public ObservableCollection<MHanhTrinhSanPham> ScheduleItemsSource
        {
            get { return _scheduleItemsSource; }
            set => SetProperty(ref _scheduleItemsSource, value);
        }

        private ObservableCollection<MSanPhamLienQuan> _productExtent;
        public ObservableCollection<MSanPhamLienQuan> ProductExtent
        {
            get { return _productExtent; }
            set => SetProperty(ref _productExtent, value);
        }

        private bool _showSanPhamLienQuan = false;

        public bool ShowSanPhamLienQuan
        {
            get { return _showSanPhamLienQuan; }
            set => SetProperty(ref _showSanPhamLienQuan, value);
        }
        #region
        //Lệnh ngừng chờ kết nối
        public event EventHandler StopShowing;
        private ICommand _stopShowingCommand;

        public ICommand StopShowingCommand
        {
            get { return _stopShowingCommand; }
            set => SetProperty(ref _stopShowingCommand, value);
        }

        #endregion
        //Lệnh gọi sự kiện mở vị trí trên map 

        private ICommand _gpsTappedCommand;
        public ICommand GPSTappedCommand
        {
            get { return _gpsTappedCommand; }
            set => SetProperty(ref _gpsTappedCommand , value);
        }
        /// <summary>
        /// After this runs, NFC messages no longer reach this instance. StopShowing listeners are
        /// notified before the barcode stage is hidden.
        /// </summary>
        private void StopShowingAction()
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "NFCMessageReceivedDemo");
            StopShowing?.Invoke(this, EventArgs.Empty);
            ShowScanStageBarCode = false;

            // The pop is only requested when popups are open. It is not awaited.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
            }
        }

        /// <summary>
        /// A null item is ignored. Any exception thrown while building or pushing the map popup is
        /// caught and dropped.
        /// </summary>
        private void GPSTappedAction(MHanhTrinhSanPham sanPham)
        {
            try
            {
                if (sanPham != null)
                {
                    // Lat and Lng are cast to double for the map popup, with empty strings for its
                    // two text arguments.
                    PopupNavigation.Instance.PushAsync(new MapPopupPage((double)sanPham.Lat, (double)sanPham.Lng, "", ""), true);

                }
            }
            catch (Exception ex1)
            {

            }
        }
        
        /// <summary>
        /// Handles an NFC tag ID. The busy popup is pushed and awaited on the main thread before
        /// the network call starts, so it is visible during the request. Each exit path removes
        /// that same busyPopup instance.
        /// </summary>
        private void RequestProductDetail(byte[] stickID)
        {
            BusyPopupPage busyPopup = new BusyPopupPage();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.Instance.PushAsync(busyPopup, true);
                // Goes through the StickID setter, which fills StrStickID for the request body
                // below.
                StickID = stickID;
                // Runs the request off the main thread. All UI collection changes below are
                // dispatched back to the main thread.
                Task.Run(() =>
                {
                    if (request != null)
                    {
                        var returnWhat = new MLayHanhTrinhSanPham_RP();
                        // Fills returnWhat by ref. The result screen is used only when this call
                        // returns true, isSuccess is set and journey data exists. Any other
                        // outcome falls through to the not-found block.
                        if (request.Requests<MLayHanhTrinhSanPham_RP, MLayHanhTrinhSanPham_RQ>(ref returnWhat, "/api/TrueData/GetThongTinHanhTrinh", new MLayHanhTrinhSanPham_RQ { rfid = StrStickID }))
                        {
                            if (returnWhat.isSuccess)
                            {
                                // Both conditions must hold. For example, data with one element
                                // whose thongTinHanhTrinh has 3 entries passes, while null data,
                                // an empty data list or zero journey entries goes to the not-found
                                // alert.
                                if (returnWhat.data?.Count > 0 && returnWhat.data.FirstOrDefault().thongTinHanhTrinh.Count > 0)
                                {
                                    // The new collections are assigned off the main thread. They
                                    // are filled only inside the main-thread block below.
                                    ScheduleItemsSource = new ObservableCollection<MHanhTrinhSanPham>();
                                    VeChungToi = new MVeChungToi();
                                    ProductExtent = new ObservableCollection<MSanPhamLienQuan>();

                                    // Only the first element of data is used. Its journey entries
                                    // are copied into the schedule in order.
                                    Device.InvokeOnMainThreadAsync(() =>
                                    {
                                        foreach (var item in returnWhat.data.FirstOrDefault().thongTinHanhTrinh)
                                        {
                                            ScheduleItemsSource.Add(item);
                                        }

                                        // With zero related products, ShowSanPhamLienQuan is false
                                        // and ProductExtent stays as the empty collection created
                                        // above.
                                        ShowSanPhamLienQuan = returnWhat.data.FirstOrDefault().thongTinSanPham.Count > 0;
                                        if (ShowSanPhamLienQuan)
                                        {
                                            foreach (var item in returnWhat.data.FirstOrDefault().thongTinSanPham)
                                            {
                                                ProductExtent.Add(item);
                                            }
                                        }



                                        // The about-us data and visibility flags are set in a
                                        // separately dispatched main-thread block after the lists
                                        // are filled.
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            VeChungToi = returnWhat.data.FirstOrDefault().thongTinVeChungToi;

                                            ShowResult = true;
                                            ShowVeChungToi = true;
                                            ShowScanStage = false;
                                            ColorTitle = Color.FromHex("#ed2226");
                                        });

                                        // Removes the busy popup pushed at the start. This call is
                                        // not awaited.
                                        PopupNavigation.Instance.RemovePageAsync(busyPopup, true);
                                    });

                                    // Skips the not-found block, since the result path above
                                    // already handles the popup and flags.
                                    return;
                                }
                            }
                        }

                        // Reached when the request fails, isSuccess is false, or there is no
                        // journey data. It removes the busy popup, hides the result views, shows
                        // the scan stage again and shows a "journey data not found" alert.
                        // ShowScanStageBarCode is left as it was.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PopupNavigation.Instance.RemovePageAsync(busyPopup, true);


                            ShowResult = false;
                            ShowVeChungToi = false;

                            ShowScanStage = true;
                            ColorTitle = Color.FromHex("#ed2226");

                            Application.Current.MainPage.DisplayAlert("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng");
                        });
                    }
                });
            });
            
        }

        /// <summary>
        /// Same flow as RequestProductDetail but for an identifier that is already a string.
        /// StrStickID is set directly, StickID is left unchanged, and no hex conversion happens.
        /// </summary>
        public void RequestProductDetailString(string stickID)
        {
            BusyPopupPage busyPopup = new BusyPopupPage();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.Instance.PushAsync(busyPopup, true);
                // The string is sent as the rfid value exactly as passed, with no formatting
                // applied.
                StrStickID = stickID;
                Task.Run(() =>
                {
                    if (request != null)
                    {
                        var returnWhat = new MLayHanhTrinhSanPham_RP();
                        if (request.Requests<MLayHanhTrinhSanPham_RP, MLayHanhTrinhSanPham_RQ>(ref returnWhat, "/api/TrueData/GetThongTinHanhTrinh", new MLayHanhTrinhSanPham_RQ { rfid = StrStickID }))
                        {
                            if (returnWhat.isSuccess)
                            {
                                // Same rule as the NFC path: only the first data element is read,
                                // and it needs at least one journey entry.
                                if (returnWhat.data?.Count > 0 && returnWhat.data.FirstOrDefault().thongTinHanhTrinh.Count > 0)
                                {
                                    ScheduleItemsSource = new ObservableCollection<MHanhTrinhSanPham>();
                                    VeChungToi = new MVeChungToi();
                                    ProductExtent = new ObservableCollection<MSanPhamLienQuan>();

                                    Device.InvokeOnMainThreadAsync(() =>
                                    {
                                        foreach (var item in returnWhat.data.FirstOrDefault().thongTinHanhTrinh)
                                        {
                                            ScheduleItemsSource.Add(item);
                                        }

                                        ShowSanPhamLienQuan = returnWhat.data.FirstOrDefault().thongTinSanPham.Count > 0;
                                        if (ShowSanPhamLienQuan)
                                        {
                                            foreach (var item in returnWhat.data.FirstOrDefault().thongTinSanPham)
                                            {
                                                ProductExtent.Add(item);
                                            }
                                        }



                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            VeChungToi = returnWhat.data.FirstOrDefault().thongTinVeChungToi;

                                            ShowResult = true;
                                            ShowVeChungToi = true;
                                            ShowScanStage = false;
                                            // Unlike the NFC path, a successful lookup here also
                                            // hides the barcode stage.
                                            ShowScanStageBarCode = false;
                                            ColorTitle = Color.FromHex("#ed2226");
                                        });

                                        PopupNavigation.Instance.RemovePageAsync(busyPopup, true);
                                    });

                                    return;
                                }
                            }
                        }

                        // The failure path matches the NFC version. It reshows ShowScanStage
                        // rather than the barcode stage and does not change ShowScanStageBarCode.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PopupNavigation.Instance.RemovePageAsync(busyPopup, true);


                            ShowResult = false;
                            ShowVeChungToi = false;

                            ShowScanStage = true;
                            ColorTitle = Color.FromHex("#ed2226");

                            Application.Current.MainPage.DisplayAlert("Thông báo", "Không tìm thấy dữ liệu hành trình", "Đóng");
                        });
                    }
                });
            });
        }
    }
}
