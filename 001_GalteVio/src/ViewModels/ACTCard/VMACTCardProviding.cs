/*
 * A three-step form: step 1 validates six text fields, step 2 gathers ID photos from the camera or
 * the media picker, and step 3 waits for an NFC tag before submitting everything. Each step page
 * gets this same instance, so the fields, Images and RFIDTag are shared state across all three
 * pages. A scanned tag reaches RequestRFIDTag only after StartNFC has subscribed it on the
 * ACTCardProviding MessagingCenter key. On confirmation it uploads the photo bytes first, then
 * sends the record to apiSubmit with the IDs the upload returned. Most command actions go through
 * CheckBusy, which ignores repeat taps for 500 ms.
 */
using GalteVio.Common.Bussiness;
using GalteVio.Common.Utils;
using GalteVio.Enums;
using GalteVio.Models;
using GalteVio.Models.ACTCard;
using GalteVio.Service.Implement;
using GalteVio.Service.Interface;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views.Account;
using GalteVio.Views.ACTCard.ACTCardProviding;
using GalteVio.Views.CameraView;
using GalteVio.Views.PopupView;
using Plugin.NFC;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalteVio.ViewModels.ACTCard
{
    /// <summary>
    /// Bindable state and commands for the whole providing flow; the same instance is handed to the
    /// step 2 and step 3 pages instead of a new one being built per page.
    /// </summary>
    public class VMACTCardProviding : BindingExtent
    {
        public VMACTCardProviding()
        {
            // Init assigns the commands here; until it runs, every command property is null.
            Init();
        }

        #region Properties

        /// <summary>
		/// Loại hiệu ứng chuyển trang
		/// </summary>
		public EnumList.TransitionType transitionType;
        /// <summary>
        /// Relative endpoint passed to RequestHanhTrinh for the final submit, after the photos have
        /// been uploaded.
        /// </summary>
        private string apiSubmit = "/api/TrueData/CapTheACT";

        /// <summary>
        /// Counter for image IDs, incremented before each add, so the first image gets 1 and IDs
        /// never repeat within this instance; ResetValue does not reset it.
        /// </summary>
        int IdPlus = 0;
        /// <summary>
        /// Set by CheckBusy and cleared by its 500 ms timer.
        /// </summary>
        bool IsBusy;

        private string _maCV = "";
        public string MaCV
        {
            get
            {
                return _maCV;
            }
            set
            {
                SetProperty(ref _maCV, value);
            }
        }

        private string _hoDem = "";
        public string HoDem
        {
            get
            {
                return _hoDem;
            }
            set
            {
                SetProperty(ref _hoDem, value);
            }
        }

        private string _ten = "";
        public string Ten
        {
            get
            {
                return _ten;
            }
            set
            {
                SetProperty(ref _ten, value);
            }
        }

        private string _cmnd = "";
        public string CMND
        {
            get
            {
                return _cmnd;
            }
            set
            {
                SetProperty(ref _cmnd, value);
            }
        }

        private string _phone = "";
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                SetProperty(ref _phone, value);
            }
        }

        private string _email = "";
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                SetProperty(ref _email, value);
            }
        }


        /// <summary>
        /// Replacing the collection raises Images in the setter; adds and removes notify through
        /// the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<ImagesModel> _images = new ObservableCollection<ImagesModel>();
        public ObservableCollection<ImagesModel> Images
        {
            get
            {
                return _images;
            }
            set
            {
                _images = value;

                OnPropertyChanged(nameof(Images));
            }
        }

        private bool _showScanTagButton;
        public bool ShowScanTagButton
        {
            get { return _showScanTagButton; }
            set
            {
                SetProperty(ref _showScanTagButton, value);
            }
        }

        /// <summary>
        /// Hex form of the last scanned tag ID, sent as RFID in the submit request.
        /// </summary>
        private string _RFIDTag = "";
        public string RFIDTag
        {
            get
            {
                return _RFIDTag;
            }
            set
            {
                SetProperty(ref _RFIDTag, value);
            }
        }

        private ICommand _goToStep2Command = null;
        public ICommand GoToStep2Command
        {
            get
            {
                return _goToStep2Command;
            }
            set
            {
                SetProperty(ref _goToStep2Command, value);
            }
        }
        private ICommand _goToStep3Command = null;
        public ICommand GoToStep3Command
        {
            get
            {
                return _goToStep3Command;
            }
            set
            {
                SetProperty(ref _goToStep3Command, value);
            }
        }
        private ICommand _confirmCommand = null;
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
        private ICommand _previousCommand = null;
        public ICommand PreviousCommand
        {
            get
            {
                return _previousCommand;
            }
            set
            {
                SetProperty(ref _previousCommand, value);
            }
        }
        private ICommand _closePageCommand = null;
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
        private ICommand _showScanTagCommand = null;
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

        private ICommand _takePhotoCommand;
        public ICommand TakePhotoCommand
        {
            get
            {
                return _takePhotoCommand;
            }
            set
            {
                SetProperty(ref _takePhotoCommand, value);
            }
        }
        private ICommand _choosePhotoCommand;
        public ICommand ChoosePhotoCommand
        {
            get
            {
                return _choosePhotoCommand;
            }
            set
            {
                SetProperty(ref _choosePhotoCommand, value);
            }
        }
        private ICommand _removePhotoCommand;
        public ICommand RemovePhotoCommand
        {
            get
            {
                return _removePhotoCommand;
            }
            set
            {
                SetProperty(ref _removePhotoCommand, value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, showing a single popup.
        /// For example, MaCV "12a4" fails IsNumberOnly and shows InvalidExpertCodeMessage, while
        /// "123" passes that check but fails the length check.
        /// </summary>
        private void GoToStep2Action()
        {
            if (CheckBusy()) return;

            if (MaCV.IsEmptyOrWhiteSpaceOrNull())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("EmptyExpertCodeMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }
            if (!MaCV.IsNumberOnly())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("InvalidExpertCodeMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }

            // A numeric code shorter than 4 characters gets the same message as a non-numeric one.
            if (MaCV.Length < 4)
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("InvalidExpertCodeMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }

            if (HoDem.IsEmptyOrWhiteSpaceOrNull())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("EmptyExpertLastnameMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }

            if (Ten.IsEmptyOrWhiteSpaceOrNull())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("EmptyExpertFirstnameMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }

            if (CMND.IsEmptyOrWhiteSpaceOrNull())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("EmptyExpertIDMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }
            if (!CMND.IsNumberOnly())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                   $"{App.translateMarkup.GetTranslate("InvalidExpertIDMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
               () => { });
                return;
            }
            if (Phone.IsEmptyOrWhiteSpaceOrNull())//Kiem tra sdt
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("EmptyExpertPhoneMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }
            if (!Phone.IsPhoneNumber())//Kiem tra sdt
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("InvalidExpertPhoneMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }
            if (Email.IsEmptyOrWhiteSpaceOrNull())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                   $"{App.translateMarkup.GetTranslate("EmptyExpertEmailMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
               () => { });
                return;
            }
            if (!Email.IsEmailValid())
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("InvalidExpertEmailMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
                return;
            }

            // Passing this lets the step 2 page bind to the values already entered.
            TransitionNavigationPageExtension.Transition(new ACTCardProvidingStep2Page(this), Application.Current.MainPage as TransitionNavigationPage, transitionType);
        }

        /// <summary>
        /// Two or more photos are needed. With one photo, only the
        /// PleaseUploadAtleast2IDCardPhotoMessage warning is shown.
        /// </summary>
        private void GoToStep3Action()
        {
            if (CheckBusy()) return;
            if (Images.Count >= 2)
            {
                TransitionNavigationPageExtension.Transition(new ACTCardProvidingStep3Page(this), Application.Current.MainPage as TransitionNavigationPage, transitionType);
            }
            else
            {
                new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                    $"{App.translateMarkup.GetTranslate("PleaseUploadAtleast2IDCardPhotoMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                () => { });
            }
        }

        /// <summary>
        /// Drops the tag subscription so a scan after leaving cannot start a submit, then closes
        /// any open Rg popups before popping the page.
        /// </summary>
        private async void PreviousAction()
        {
            if (CheckBusy()) return;

            Xamarin.Forms.MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ACTCardProviding.GetDescription());

            ExtensionMethods.CloseAllRgPopup();

            await Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Only the Yes answer pops the page and drops the tag subscription; No just closes the
        /// question.
        /// </summary>
        private void ClosePageAction()
        {
            if (CheckBusy()) return;
            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"),
            $"{ App.translateMarkup.GetTranslate("WantToExitMessage")}", App.translateMarkup.GetTranslate("NoButton"), App.translateMarkup.GetTranslate("YesButton"), async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
                Xamarin.Forms.MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ACTCardProviding.GetDescription());
            }, null);
        }

        /// <summary>
        /// Opens the camera as a popup rotated by -90; each captured byte array then arrives
        /// through Camera_ItemEvent. Exceptions are swallowed.
        /// </summary>
        private async void ThemAnhAction()
        {
            try
            {
                if (CheckBusy()) return;

                CameraView camera = new CameraView() { Rotation = -90 };
                await ExtensionMethods.PushOneRgPopup(camera);
                camera.ItemEvent += Camera_ItemEvent;
            }
            catch
            {
            }
        }
        /// <summary>
        /// When the pick is cancelled, photo is null and PickerResult gets a null path.
        /// File.ReadAllBytes throws on null, the catch swallows it, and no image is added.
        /// </summary>
        private async void ChonAnhAction()
        {
            try
            {
                if (CheckBusy()) return;

                FileResult photo = await MediaPicker.PickPhotoAsync(
                new MediaPickerOptions
                {
                    Title = "Chọn Ảnh"
                });
                PickerResult(photo?.FullPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the raw bytes for upload and builds a display source whose factory creates a new
        /// MemoryStream each time the image is read.
        /// </summary>
        private void Camera_ItemEvent(object sender, byte[] e)
        {
            IdPlus += 1;
            Images.Add(new ImagesModel()
            {
                ID = IdPlus,
                Hinh = ImageSource.FromStream(() => new MemoryStream(e)),
                ArrayHinh = e
            });
        }

        /// <summary>
        /// Reads the whole file into ArrayHinh, so the upload uses a copy taken at pick time.
        /// </summary>
        private void PickerResult(string path)
        {
            IdPlus += 1;
            Images.Add(new ImagesModel()
            {
                ID = IdPlus,
                Hinh = ImageSource.FromFile(path),
                ArrayHinh = File.ReadAllBytes(path)
            });
        }

        /// <summary>
        /// Matches by ID, not by reference. If no image has that ID, Remove receives null and the
        /// collection is unchanged.
        /// </summary>
        private void XoaAnhAction(ImagesModel image)
        {
            try
            {
                if (CheckBusy()) return;
                if (image != null)
                {
                    Images.Remove(Images.Where(x => x.ID == image.ID).FirstOrDefault());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs only when CommonMethods.ValidateNFC returns true. It restarts listening instead of
        /// only starting it, and on iOS it shows the scan button. This action skips CheckBusy.
        /// </summary>
        private void ShowScanTagAction()
        {
            try
            {
                if (CommonMethods.ValidateNFC())
                {
                    CrossNFC.Current.StopListening();
                    CrossNFC.Current.StartListening();

                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        ShowScanTagButton = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// RemovePhotoCommand is typed, so the view passes the ImagesModel to remove as the command
        /// parameter.
        /// </summary>
        private void Init()
        {
            GoToStep2Command = new Command(GoToStep2Action);
            GoToStep3Command = new Command(GoToStep3Action);
            TakePhotoCommand = new Command(ThemAnhAction);
            ChoosePhotoCommand = new Command(ChonAnhAction);
            RemovePhotoCommand = new Command<ImagesModel>(XoaAnhAction);
            ShowScanTagCommand = new Command(ShowScanTagAction);
            PreviousCommand = new Command(PreviousAction);
            ClosePageCommand = new Command(ClosePageAction);
        }

        /// <summary>
        /// Handles a tag ID delivered through MessagingCenter on the ACTCardProviding key. It
        /// stores the ID as hex, then asks for confirmation before uploading the photos and
        /// submitting the record. Only one submit is wanted per scan, so the handler
        /// unsubscribes before asking; closing the question subscribes again through StartNFC, and
        /// confirming unsubscribes once more before the upload, whose failure paths call StartNFC.
        /// </summary>
        private async void RequestRFIDTag(byte[] stickID)
        {
            // RFIDTag is set before the question is asked, so the value stays even if the user
            // answers No.
            var hexString = stickID.ByteArrayToHexString();
            RFIDTag = hexString;

            Xamarin.Forms.MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ACTCardProviding.GetDescription());

            // The confirmation popup is built on the main thread; this await finishes once it is
            // shown, not when it is answered.
            await Device.InvokeOnMainThreadAsync(() =>
            {
             new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxNotification"),
                $"{App.translateMarkup.GetTranslate("AreYouSureToSubmitMessage")}", App.translateMarkup.GetTranslate("NoButton"), App.translateMarkup.GetTranslate("YesButton"), async () =>
                {
                    Xamarin.Forms.MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ACTCardProviding.GetDescription());

                    var busyPopup = new BusyPopupPage();
                    await ExtensionMethods.PushOneRgPopup(busyPopup);

                    await Task.Run(() =>
                    {
                        // guidUser is used both as the upload owner and as Guiduser in the submit
                        // request.
                        var forManager = Xamarin.Forms.Application.Current.Properties["ForManager"]?.ToString();
                        var guidUser = Xamarin.Forms.Application.Current.Properties["Id"]?.ToString();

                        // Uploads the bytes of every image in Images order under the TrueData/ACT
                        // folder. This runs on a background task while the busy popup is shown.
                        var res = request.UploadFileRequest(new Models.File.FileRequest_RQ()
                        {
                            GuidUser = guidUser,
                            FolderProject = "TrueData/ACT",
                        }, Images?.ToList()?.ConvertAll(m => m.ArrayHinh), "/api/Media/UploadFileCMND");

                        // Success requires a non-null result with isSuccess set and at least one
                        // returned item; anything else falls through to the upload failure popup.
                        Device.InvokeOnMainThreadAsync(() =>
                        {
                            if (res != null && res.isSuccess && res.Data != null && res.Data.Count > 0)
                            {
                                var model = new MCapTheACT_RS();
                                // DanhSachHinhAnh carries the server IDs of the uploaded files
                                // rather than the image bytes.
                                var req = new MCapTheACT_RQ
                                {
                                    RFID = RFIDTag,
                                    Guiduser = guidUser,
                                    Ma = MaCV,
                                    HoDem = HoDem,
                                    Ten = Ten,
                                    CMND = CMND,
                                    SDT = Phone,
                                    Email = Email,
                                    DanhSachHinhAnh = res.Data.ConvertAll(m => m.Id)
                                };

                                // The submit runs on its own background task; RequestHanhTrinh
                                // fills model by ref, and success needs both its return value and
                                // model.isSuccess.
                                Task.Run(() =>
                                {
                                    var rs = request.RequestHanhTrinh(ref model, apiSubmit, req);

                                    Device.InvokeOnMainThreadAsync(() =>
                                    {
                                        if (rs && model.isSuccess)
                                        {
                                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                                                $"{App.translateMarkup.GetTranslate("ACTCardProvidingSuccessMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                                            async () =>
                                            {
                                                // Clearing the fields before the two pops means the
                                                // flow starts empty if opened again with this
                                                // instance.
                                                ResetValue();
                                                Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();//ACTCardProvidingStep3Page
                                                Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();//ACTCardProvidingStep2Page
                                            });
                                        }
                                        else
                                        {
                                            // Shows the server message; closing it calls StartNFC
                                            // so another scan can retry the submit.
                                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                                                model.message, App.translateMarkup.GetTranslate("CloseButton"),
                                            () => { StartNFC(); });
                                        }

                                        // Removed in both branches, after the result popup has
                                        // been created.
                                        ExtensionMethods.RemoveRgPopup(busyPopup);
                                    });
                                });

                                // Returning here skips the upload failure popup; the busy popup is
                                // now removed by the submit branch.
                                return;
                            }

                            new CustomAlerPopPopup(App.translateMarkup.GetTranslate("MessageBoxWarning"),
                                $"{App.translateMarkup.GetTranslate("FailToUploadImagesMessage")}", App.translateMarkup.GetTranslate("CloseButton"),
                            () => { StartNFC(); });

                            ExtensionMethods.RemoveRgPopup(busyPopup);
                        });
                    });
                }, null).Disappearing += (sender, e) => StartNFC();
            });

            // Runs after the question is shown, so on iOS the scan button comes back even while it
            // is still open.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ShowScanTagButton = true;
            }
        }

        /// <summary>
        /// Clears the inputs, the photos and the tag, but leaves IdPlus and the MessagingCenter
        /// subscription as they are.
        /// </summary>
        public void ResetValue()
        {
            MaCV = string.Empty;
            HoDem = string.Empty;
            Ten = string.Empty;
            CMND = string.Empty;
            Phone = string.Empty;
            Email = string.Empty;
            Images.Clear();
            RFIDTag = string.Empty;
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps at most one RequestRFIDTag subscription for this
        /// instance, however many times StartNFC is called. On iOS the scan button is shown even
        /// when ValidateNFC fails.
        /// </summary>
        public void StartNFC()
        {
            if (CommonMethods.ValidateNFC())
            {
                CrossNFC.Current.StartListening();
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ShowScanTagButton = true;
            }

            Xamarin.Forms.MessagingCenter.Instance.Unsubscribe<byte[]>(this, EnumList.KeyValue.ACTCardProviding.GetDescription());
            Xamarin.Forms.MessagingCenter.Instance.Subscribe<byte[]>(this, EnumList.KeyValue.ACTCardProviding.GetDescription(), RequestRFIDTag);
        }

        /// <summary>
        /// Returns true while a 500 ms window is open; otherwise it opens the window and returns
        /// false. The timer callback returns false, so it fires once. For example, taps at 0 ms and
        /// 300 ms: the second is ignored, and a tap at 600 ms runs.
        /// </summary>
        private bool CheckBusy()
        {
            if (IsBusy)
            {
                return true;
            }
            else
            {
                IsBusy = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                {
                    IsBusy = false;
                    return false;
                });

                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// One photo: ID is what XoaAnhAction matches on, Hinh is what is displayed, and ArrayHinh is
    /// what is uploaded.
    /// </summary>
    public class ImagesModel
    {
        public int ID { get; set; }
        public ImageSource Hinh { get; set; }
        public byte[] ArrayHinh { get; set; }
    }
}
