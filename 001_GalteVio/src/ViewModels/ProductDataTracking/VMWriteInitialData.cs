/*
 * Runs a screen that gathers scanned NFC tags and writes them to the server against one chosen
 * product or material. Tag IDs arrive as byte arrays through MessagingCenter, subscribed in Init,
 * and become hex strings inserted at the top of List, with duplicates rejected.
 * LoadListOfProductsCommand fetches the product, material and additional-information lists, then
 * opens a picker whose ConfirmEvent stores the selection. ConfirmCommand confirms with the user,
 * reads the position and posts every tag ID, then clears the list or marks each tag red or green.
 * CheckBusy throttles commands to one per second.
 */
using FFImageLoading.Forms;
using BeldaNex;
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.ProductDataTracking;
using GalteVio.Models.ProductMaterial;
using GalteVio.Service.Interface;
using GalteVio.Views.PopupView;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.ViewModels.RFID;
using Plugin.NFC;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.ProductDataTracking
{
    public class VMWriteInitialData : BindingExtent
    {
        /// <summary>
        /// Endpoint paths passed to request.RequestHanhTrinh: the write itself plus the three
        /// lookup lists used by the picker.
        /// </summary>
        private string ApiConfirm = "/api/TrueData/GhiDuLieuBanDau";
        private string ApiGetProductList = "/api/TrueData/GetDanhSachSanPham";
        private string ApiGetMaterialList = "/api/TrueData/GetDanhSachNguyenLieu";
        private string ApiGetAdditionalList = "/api/TrueData/GetDanhMucThongTinBoSung";
        /// <summary>
        /// Resolved once, at construction, from the current translation.
        /// </summary>
        private string NamePopupSelect = App.translateMarkup.GetTranslate("ProductNameListTitle");
        public string RootIDProduct = string.Empty;
        private string IDProduct;
        private IDeviceLocation ckeckLocation;
        /// <summary>
        /// Set by CheckBusy and cleared by a one-second timer; it is a plain field, not bound to
        /// the view.
        /// </summary>
        private bool IsBusy;
        private bool _showScanStage;
        /// <summary>
        /// Position read in ConfirmAction just before the write, then sent as lat and lng.
        /// </summary>
        private double Lat, Lng;
        /// <summary>
        /// Placeholder text until a picker confirmation replaces it with the selected item's Ten.
        /// </summary>
        private string _nameItemSelect = App.translateMarkup.GetTranslate("SelectProductNameTitle");
        /// <summary>
        /// These three lists and _listAdditional are created empty in Init. The lookups replace
        /// them only with non-empty server data, so they are not null after construction.
        /// </summary>
        private List<MInfoDanhMuc> _listProducts;
        private List<MInfoDanhMuc> _listMaterial;
        private List<MInfoDanhMuc> _khoHeThong;
        private List<MProductAdditional> _listAdditional;
        /// <summary>
        /// Null until the picker confirms a choice; while null, ConfirmAction refuses to send.
        /// </summary>
        private MProductMaterialValue _productMaterialSelected;
        private bool _showListID;
        private bool _showScanTagButton;
        /// <summary>
        /// Scanned tags, newest first, because RequestRFIDTag inserts at index 0.
        /// </summary>
        private ObservableCollection<TagTrueData> _list;
        private ICommand _loadListOfProductsCommand;
        private ICommand _confirmCommand;
        private ICommand _closePageCommand;
        private ICommand _showScanTagCommand;

        public VMWriteInitialData()
        {
            Init();
        }
        /// <summary>
        /// Shown while no tags are listed; RequestRFIDTag keeps it the inverse of ShowListID.
        /// </summary>
        public bool ShowScanStage
        {
            get { return _showScanStage; }
            set
            {
                SetProperty(ref _showScanStage, value);
            }
        }
        public bool ShowListID
        {
            get { return _showListID; }
            set
            {
                SetProperty(ref _showListID, value);
            }
        }
        /// <summary>
        /// Manual scan button, used on iOS only. It is hidden after each read and shown again 3.5
        /// seconds later.
        /// </summary>
        public bool ShowScanTagButton
        {
            get { return _showScanTagButton; }
            set
            {
                SetProperty(ref _showScanTagButton, value);
            }
        }
        public ObservableCollection<TagTrueData> List
        {
            get { return _list; }
            set { SetProperty(ref _list, value); }
        }
        public string NameItemSelect
        {
            get { return _nameItemSelect; }
            set { SetProperty(ref _nameItemSelect, value); }
        }
        public ICommand LoadListOfProductsCommand
        {
            get
            {
                return _loadListOfProductsCommand;
            }
            set
            {
                SetProperty(ref _loadListOfProductsCommand, value);
            }
        }
        public ICommand ConfirmCommand
        {
            get
            {
                return _confirmCommand;
            }
            set
            {
                SetProperty(ref _confirmCommand, value);
            }
        }
        public ICommand ClosePageCommand
        {
            get
            {
                return _closePageCommand;
            }
            set
            {
                SetProperty(ref _closePageCommand, value);
            }
        }
        public ICommand ShowScanTagCommand
        {
            get
            {
                return _showScanTagCommand;
            }
            set
            {
                SetProperty(ref _showScanTagCommand, value);
            }
        }


        #region Action
        /// <summary>
        /// Fetches only when both the product and material lists are empty. If either already has
        /// items, the cached lists are reused with no request.
        /// </summary>
        private async void LoadProductsAndMaterialAction()
        {
            try
            {
                if (CheckBusy())
                    return;

                if (_listProducts == null || _listProducts.Count <= 0)
                {
                    //tải danh mục sản phẩm
                    if (_listMaterial == null || _listMaterial.Count <= 0)
                    {
                        await Request_ProductsAndMaterials_Data();
                    }
                }
                // The picker opens when at least one list has entries; for example, 0 products and
                // 3 materials still opens it.
                if (_listProducts.Count > 0 || _listMaterial.Count > 0)
                {
                    // The previous selection is passed in so the picker can start from it.
                    SelectProductMaterialPopup popupProduct = new SelectProductMaterialPopup(_listProducts, _listMaterial, _listAdditional, _productMaterialSelected);
                    await popupProduct.PushOneRgPopup(true);

                    // The handler is attached after the push completes. Each confirmation
                    // overwrites the stored selection and shows the item's Ten.
                    popupProduct.ConfirmEvent += (sender, e) =>
                    {
                        _productMaterialSelected = e;
                        NameItemSelect = e.Item.Ten;
                    };
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Back works in layers. An open popup is closed first: the picker through its own
        /// ClosePageCommand, any other popup by popping it. Only when no popup is open does it
        /// leave the page.
        /// </summary>
        private void ClosePageAction()
        {
            if (CheckBusy())
                return;

            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                if (PopupNavigation.Instance.PopupStack.LastOrDefault().GetType() == typeof(SelectProductMaterialPopup))
                {
                    (PopupNavigation.Instance.PopupStack.LastOrDefault() as SelectProductMaterialPopup).PageViewModel.ClosePageCommand?.Execute(null);
                }
                else
                    PopupNavigation.Instance.PopAsync();
            }
            else
            {
                Application.Current.MainPage.Navigation.PopAsync();

                // Unsubscribing with the same key used in Init stops tag reads from reaching this
                // view model after the page is popped.
                MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.WriteInitialTrackingData.GetDescription());
            }
        }
        /// <summary>
        /// Runs only when CommonMethods.ValidateNFC passes. Stopping before starting makes sure
        /// listening restarts even if it was already active.
        /// </summary>
        private void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();
                    // On iOS the button is shown again so the user can start the next scan by
                    // hand.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        ShowScanTagButton = true;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Throttled by CheckBusy, then requires a selection, then asks the user to confirm the
        /// chosen name. The network write happens only inside the confirm callback.
        /// </summary>
        private async void ConfirmAction()
        {
            try
            {
                if (CheckBusy())
                    return;

                // Without a selection the user is told to pick a product or ingredient, and
                // nothing is sent.
                if (_productMaterialSelected==null)
                {
                    await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("PleaseSelectProductOrIngredientMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                    return;
                }
                //hỏi
                 new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxPrompt"), App.translateMarkup.GetTranslate("AreYouSureThisNameMessage")
                    + ":\n\""
                    + NameItemSelect + "\"?"
                    , App.translateMarkup.GetTranslate("CloseButton")
                    , App.translateMarkup.GetTranslate("ConfirmButton")
                    , async () =>
                     {
                         //xác nhận
                         var (postionValid, lat, lng) = await CommonMethods.GetPosition();

                         //định vị
                         if (!postionValid)
                             return;

                         (Lat, Lng) = (lat, lng);

                         // Reached only after the user confirms and CommonMethods.GetPosition
                         // reports a valid position; an invalid position ends the action with no
                         // message.
                         BusyPopupPage busyPopup = new BusyPopupPage();
                         // Only a non-empty tag list is sent; otherwise the user is told there is
                         // no tag to save.
                         if (List.Count > 0)
                         {
                             await busyPopup.PushOneRgPopup(true);
                             // The request blocks, so it runs off the UI thread, and its result is
                             // handled back on the main thread.
                             await Task.Run(() =>
                             {
                                 MBase Model = new MBase();

                                 // All StickIDs go in one request, in List order, so the newest
                                 // scan comes first.
                                 List<string> rfids = new List<string>();
                                 foreach (var item in List)
                                 {
                                     rfids.Add(item.StickID);
                                 }
                                 //Call api
                                 bool rs = request.RequestHanhTrinh<MBase, MWarehouseTrackingData_RQ>(ref Model, ApiConfirm, new MWarehouseTrackingData_RQ()
                                 {
                                     lat = Lat,
                                     lng = Lng,
                                     Role = 27,
                                     GuidUser = Application.Current.Properties["Id"]?.ToString(),
                                     ForManagerUser = Application.Current.Properties["ForManager"]?.ToString(),
                                     GuidProduct = _productMaterialSelected.Item.Id,
                                     TruePoint = Setting.Instance.CurrentTruePoint?.RFID,
                                     Rfid = rfids,
                                     DanhSachThongTinBoSung = _productMaterialSelected.AdditionalInfo.ConvertAll(m => new MAdditionalInformationForRequest
                                     {
                                         IdDonVi = m.IdProductUnit.Value,
                                         GiaTri = m.Value
                                     })
                                 });
                                 //update on main thread
                                 Device.BeginInvokeOnMainThread(async () =>
                                 {
                                     // The busy popup is removed before the result alert, so the
                                     // alert is not hidden behind it.
                                     await busyPopup.RemoveRgPopup(true);
                                     // On success a fixed translated message is shown; otherwise
                                     // the server's own message text is shown.
                                     string message = Model.isSuccess ? App.translateMarkup.GetTranslate("SaveSuccessMessage") : Model.message;
                                     await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), message, App.translateMarkup.GetTranslate("CloseButton"));
                                     // Both the transport result and isSuccess must be true for
                                     // the list to be cleared.
                                     if (rs && Model.isSuccess)
                                     {
                                         List.Clear();
                                     }
                                     else
                                     {

                                         // On failure, tag IDs extracted from the server message
                                         // mark failing tags with a red cross and the rest with a
                                         // green check. For example, tags A, B and C with only B
                                         // in the message give A green, B red and C green. If no
                                         // IDs are found, the list is left unchanged.
                                         List<string> rfidErrors = Model.message.GetListOfTagRFID();
                                         if (rfidErrors != null && rfidErrors.Count > 0)
                                         {
                                             FontAwesomeIcon fontIcon = new FontAwesomeIcon();
                                             foreach (var item in List)
                                             {
                                                 if (rfidErrors.Contains(item.StickID))
                                                 {
                                                     item.Status = fontIcon.Solid.Times;
                                                     item.Colorstatus = Color.Red.GetHexString();
                                                 }
                                                 else
                                                 {
                                                     item.Status = fontIcon.Solid.Check;
                                                     item.Colorstatus = Color.Green.GetHexString();
                                                 }
                                             }

                                         }

                                     }
                                 });
                             });
                         }
                         else
                         {
                             await busyPopup.RemoveRgPopup(true);
                             await Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("NotAnyTagToSaveMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                         }
                     }, null);
            }
            catch { }
        }
        #endregion
        /// <summary>
        /// Subscribes to tag messages, creates the empty lists, wires the four commands and starts
        /// NFC listening when ValidateNFC passes. ShowScanStage starts true because no tags are
        /// listed yet.
        /// </summary>
        private void Init()
        {
            // The key comes from the enum description, and ClosePageAction unsubscribes with the
            // same key.
            MessagingCenter.Instance.Subscribe<byte[]>(this, EnumList.KeyValue.WriteInitialTrackingData.GetDescription(), RequestRFIDTag);

            _list = new ObservableCollection<TagTrueData>();
            _listProducts = new List<MInfoDanhMuc>();
            _listMaterial = new List<MInfoDanhMuc>();
            _listAdditional = new List<MProductAdditional>();


            LoadListOfProductsCommand = new Command(LoadProductsAndMaterialAction);
            ConfirmCommand = new Command(ConfirmAction);
            ClosePageCommand = new Command(ClosePageAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);

            ckeckLocation = DependencyService.Get<IDeviceLocation>();
            if (CommonMethods.ValidateNFC())
            {
                CrossNFC.Current.StartListening();
            }
            ShowScanStage = true;

            // Only iOS shows the manual scan button.
            if (Device.RuntimePlatform == "iOS")
            {
                ShowScanTagButton = true;
            }
        }
        /// <summary>
        /// Returns true to reject a call made inside the one-second window of a previous call;
        /// otherwise it opens a new window and returns false. For example, taps at 0 s and 0.5 s
        /// run only the first, and a tap at 1.2 s runs. The window is timed and not tied to the
        /// action finishing.
        /// </summary>
        private bool CheckBusy()
        {
            if (IsBusy)
                return true;
            IsBusy = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                IsBusy = false;
                // Returning false stops the timer after this single tick.
                return false;
            });
            return false;
        }

        #region Young
        /// <summary>
        /// Behind a busy popup, loads products, then materials, then additional information, one
        /// after another on a background thread. Each list is replaced only when its call succeeds
        /// and returns at least one item.
        /// </summary>
        private async Task Request_ProductsAndMaterials_Data()
        {
            BusyPopupPage popupBusy = new BusyPopupPage();
            await popupBusy.PushOneRgPopup(true);
            await Task.Run(() =>
            {
                // Both values are read from Application.Current.Properties and sent with each list
                // request; the ?. lets a null value through as null.
                string ForManager = Application.Current.Properties["ForManager"]?.ToString();
                string GuidUser = Application.Current.Properties["Id"]?.ToString();

                MInfoDanhMuc_RS sp = new MInfoDanhMuc_RS();
                bool res = request.RequestHanhTrinh<MInfoDanhMuc_RS, MInfoDanhMucNSanPham_RQ>(ref sp, ApiGetProductList, new MInfoDanhMucNSanPham_RQ()
                {
                    ForManager = ForManager,
                    GuidUser = GuidUser
                });
                if (res)
                {
                    if (sp.isSuccess)
                    {
                        if (sp.data?.Count > 0)
                        {
                            _listProducts = sp.data;
                        }
                    }
                }
                MInfoDanhMuc_RS NL = new MInfoDanhMuc_RS();
                res = request.RequestHanhTrinh<MInfoDanhMuc_RS, MInfoDanhMucNguyenLieu_RQ>(ref NL, ApiGetMaterialList, new MInfoDanhMucNguyenLieu_RQ()
                {
                    ForManager = ForManager,
                    GuidUser = GuidUser
                });
                if (res)
                {
                    if (NL.isSuccess)
                    {
                        if (NL.data?.Count > 0)
                        {
                            _listMaterial = NL.data;
                        }
                    }
                }

                //tài danh sách thông tin bổ sung
                Request_ProductAdditionalInformation_Data();
            });

            await popupBusy.RemoveRgPopup(true);
            // Shows the scan stage only when the tag list is not being shown.
            ShowScanStage = !ShowListID;
        }
        /// <summary>
        /// Runs synchronously on whatever thread calls it; here that is the background task of
        /// Request_ProductsAndMaterials_Data.
        /// </summary>
        private void Request_ProductAdditionalInformation_Data()
        {
            MProductAdditional_Response SP = new MProductAdditional_Response();
            if (request.RequestHanhTrinh< MProductAdditional_Response,MProductAdditional_RQ>(
                ref SP,
                ApiGetAdditionalList,
                new MProductAdditional_RQ())
                && SP.isSuccess)
            {
                // An empty or missing Data keeps the previous additional-information list.
                if (SP.Data?.Count > 0)
                {
                    _listAdditional= SP.Data;
                }
            }
        }
        /// <summary>
        /// Handler for tag messages. It turns the bytes into a hex StickID and adds it once. The
        /// first new tag gets NoID 1, and a third distinct tag gets NoID 3 at index 0. A repeated
        /// ID only shows a toast naming it.
        /// </summary>
        private async void RequestRFIDTag(byte[] stickID)
        {
            string _StickID = stickID.ByteArrayToHexString();

            //Check if StickID existed on list
            if (List.Where(x => x.StickID == _StickID).FirstOrDefault() == null)
            {
                List.Insert(0, new TagTrueData { NoID = List.Count + 1, ProductID = IDProduct, StickID = _StickID });
            }
            else
                App.ToastDisplay.Show(App.translateMarkup.GetTranslate("TagExistedMessage1") + " \"" + _StickID + "\" " + App.translateMarkup.GetTranslate("TagExistedMessage2"));

            // Visibility is recomputed after every read, duplicate or not.
            ShowListID = (List != null && List.Count > 0);
            ShowScanStage = !ShowListID;

            // The button is hidden after each read. On iOS a one-shot timer, which fires once
            // because its callback returns false, calls ShowScanTagAction 3.5 seconds later on the
            // main thread to restart listening and show the button again.
            ShowScanTagButton = false;
            if (Device.RuntimePlatform == "iOS")
            {

                Device.StartTimer(new TimeSpan(0, 0, 0, 3, 500), () =>
                  {
                      Device.InvokeOnMainThreadAsync(() =>
                      {
                          ShowScanTagAction();
                      });

                      return false;
                  });
            }
        }
        #endregion


    }
}
