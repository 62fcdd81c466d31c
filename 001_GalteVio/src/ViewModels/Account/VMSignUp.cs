/*
 * Drives a collaborator registration form. Text fields, address selections and password visibility
 * are bound properties, and the view supplies Invalid callbacks that validation invokes once an
 * error alert is dismissed. The username is not typed: UsernameCheckingCommand builds it from the
 * last and first names, asks the server whether it is taken, and sets UserName only when the name
 * is free. DangKyCommand runs Validaion, then posts all fields on a pool thread under a busy popup
 * and pops the page on success. City, district and ward are picked through cached popups that must
 * be opened in that order, each later popup taking the earlier selection.
 */
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Models.Account;
using GalteVio.Models.Category;
using GalteVio.Views.PopupView.Category;
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Account
{
    public class VMSignUp : BindingContextExtend.BindingExtent
    {

        #region Các action

        /// <summary>
        /// These Focus actions are public fields for the view to assign; nothing in this class
        /// invokes them.
        /// </summary>
        public Action FocusName;
        public Action FocusMail;
        public Action FocusPhone;
        public Action FocusPassWord;
        public Action FocusConfirmPassWord;

        #endregion

        #region các text

        /// <summary>
        /// The text setters assign the field and call OnPropertyChanged with the literal property
        /// name on every set, without comparing against the old value.
        /// </summary>
        string _textLastName;
        public string TextLastName
        {
            get => _textLastName;
            set
            {
                _textLastName = value;
                OnPropertyChanged("TextLastName");
            }
        }

        string _textFirstName;
        public string TextFirstName
        {
            get => _textFirstName;
            set
            {
                _textFirstName = value;
                OnPropertyChanged("TextFirstName");
            }
        }

        string _userName = "";
        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }

        string _textCMND;
        public string TextCMND
        {
            get => _textCMND;
            set
            {
                _textCMND = value;
                OnPropertyChanged("TextCMND");
            }
        }

        string _textAddress;
        public string TextAddress
        {
            get => _textAddress;
            set
            {
                _textAddress = value;
                OnPropertyChanged("TextAddress");
            }
        }

        /// <summary>
        /// Ward, District and City hold placeholder records with id -1 from the constructor until a
        /// popup selection replaces them.
        /// </summary>
        MWard _ward;
        public MWard Ward
        {
            get => _ward;
            set
            {
                _ward = value;
                OnPropertyChanged("Ward");
            }
        }

        MDistrict _district;
        public MDistrict District
        {
            get => _district;
            set
            {
                _district = value;
                OnPropertyChanged("District");
            }
        }

        MProvincial _city;
        public MProvincial City
        {
            get => _city;
            set
            {
                _city = value;
                OnPropertyChanged("City");
            }
        }

        string _textEmail;
        public string TextEmail
        {
            get => _textEmail;
            set
            {
                _textEmail = value;
                OnPropertyChanged("TextEmail");
            }
        }

        string _textPhone;
        public string TextPhone
        {
            get => _textPhone;
            set
            {
                _textPhone = value;
                OnPropertyChanged("TextPhone");
            }
        }

        string _textPass;
        public string TextPass
        {
            get => _textPass;
            set
            {
                _textPass = value;
                OnPropertyChanged("TextPass");
            }
        }

        string _textConfirmPass;
        public string TextConfirmPass
        {
            get => _textConfirmPass;
            set
            {
                _textConfirmPass = value;
                OnPropertyChanged("TextConfirmPass");
            }
        }


        /// <summary>
        /// Both hidden flags start true, which matches the initial glyph in PassIcon and
        /// ConfirmPassIcon.
        /// </summary>
        bool _isHidePass = true;

        public bool IsHidePass
        {
            get => _isHidePass;
            set
            {
                SetProperty(ref _isHidePass, value);

                // The glyph is recomputed from the flag after every set: true gives the first
                // string and false gives the second.
                PassIcon = IsHidePass ? "\uF06E" : "\uF070";
            }
        }

        bool _isHideConfirmPass = true;

        public bool IsHideConfirmPass
        {
            get => _isHideConfirmPass;
            set
            {
                SetProperty(ref _isHideConfirmPass, value);

                // This mirrors IsHidePass for the confirmation field, so the two fields toggle
                // independently.
                ConfirmPassIcon = IsHideConfirmPass ? "\uF06E" : "\uF070";
            }
        }

        string _PassIcon = "\uF06E";
        public string PassIcon
        {
            get => _PassIcon;
            set
            {
                SetProperty(ref _PassIcon, value);
            }
        }

        string _ConfirmPassIcon = "\uF06E";
        public string ConfirmPassIcon
        {
            get => _ConfirmPassIcon;
            set
            {
                SetProperty(ref _ConfirmPassIcon, value);
            }
        }

        #endregion
        #region các command

        public ICommand UsernameCheckingCommand { get; set; }

        /// <summary>
        /// Validaion invokes the callbacks it uses with ?., so an unassigned callback is skipped.
        /// Each one runs only after the user closes the matching alert.
        /// </summary>
        public Action InvalidLastNameCallback;
        public Action InvalidFirstNameCallback;
        public Action InvalidIdentifierCallback;
        public Action InvalidProvinceCallback;
        public Action InvalidDistrictCallback;
        public Action InvalidWardCallback;
        public Action InvalidAddressCallback;
        public Action InvalidEmailCallback;
        public Action InvalidPhoneCallback;
        public Action InvalidPasswordCallback;
        public Action InvalidConfirmPasswordCallback;

        public ICommand DangKyCommand { get; set; }
        public ICommand TroVeCommand { get; set; }
        public ICommand ThemNhaYenCommand { get; set; }
        public ICommand XoaNhaYenCommand { get; set; }
        public ICommand ThemCoSoCheBienCommand { get; set; }
        public ICommand XoaCoSoCheBienCommand { get; set; }
        public ICommand ThemCoSoKinhDoanhCommand { get; set; }
        public ICommand XoaCoSoKinhDoanhCommand { get; set; }
        public ICommand SelectWardCommand { get; set; }
        public ICommand SelectDistrictCommand { get; set; }
        public ICommand SelectCityCommand { get; set; }

        public ICommand PageCloseCommand { get; set; }

        ICommand _showHidePassCommand;
        public ICommand ShowHidePassCommand
        {
            get => _showHidePassCommand;
            set
            {
                SetProperty(ref _showHidePassCommand, value);
            }
        }

        ICommand _showHideConfirmPassCommand;
        public ICommand ShowHideConfirmPassCommand
        {
            get => _showHideConfirmPassCommand;
            set
            {
                SetProperty(ref _showHideConfirmPassCommand, value);
            }
        }


        #endregion


        /// <summary>
        /// Wires the commands and seeds the three location pickers with placeholders before the
        /// view binds.
        /// </summary>
        public VMSignUp()
        {
            UsernameCheckingCommand = new Command(UsernameCheckingAction);

            DangKyCommand = new Command(DangKyAction);
            TroVeCommand = new Command(TroveAction);
            SelectCityCommand = new Command(SelectCityAction);
            SelectDistrictCommand = new Command(SelectDistrictAction);
            SelectWardCommand = new Command(SelectWardAction);
            ShowHidePassCommand = new Command(ShowHidePassAction);
            ShowHideConfirmPassCommand = new Command(ShowHideConfirmPassAction);

            // The id -1 and the translated SelectTitle text stand until a popup selection is made.
            // Validaion does not check them, so an untouched picker sends -1 as IdTinh, IdHuyen or
            // phuongXa.
            City = new MProvincial()
            {
                id = -1,
                ten = App.translateMarkup.GetTranslate("SelectTitle")
            };
            District = new MDistrict()
            {
                id = -1,
                ten = App.translateMarkup.GetTranslate("SelectTitle")
            };
            Ward = new MWard()
            {
                id = -1,
                ten = App.translateMarkup.GetTranslate("SelectTitle")
            };
        }

        /// <summary>
        /// Builds the candidate name by passing each name through RemoveSign4VietnameseString,
        /// removing spaces, and joining last name then first name. Ignoring anything the helper
        /// changes, "Le Van" and "An" give "LeVanAn".
        /// </summary>
        private async void UsernameCheckingAction()
        {
            var temp = (TextLastName.RemoveSign4VietnameseString().Replace(" ", "")
                    +
                (TextFirstName.RemoveSign4VietnameseString().Replace(" ", "")));

            // UserName is cleared before the request, so a name from an earlier check cannot be
            // registered while this one is pending or after it fails.
            UserName = "";

            await Task.Run(async () =>
            {

                Models.MBase Model = new Models.MBase();
                // The request call is synchronous and fills Model through ref, so it runs inside
                // Task.Run to keep it off the UI thread.
                bool res = request.RequestHanhTrinh<Models.MBase, Models.Account.MCheckName_RQ>(ref Model,
                     "/api/User/CheckUserName", new Models.Account.MCheckName_RQ() { UserName = temp });

                await Device.InvokeOnMainThreadAsync(() =>
                   {

                       // There are three outcomes. If res is true and isSuccess is false, the name
                       // is treated as taken and an alert is shown. If both are true, temp is
                       // accepted. If res is false, UserName stays empty and nothing is shown.
                       if (res && !Model.isSuccess)
                       {
                           Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"),
                     App.translateMarkup.GetTranslate("ExistedUserNameMessage"), App.translateMarkup.GetTranslate("CloseButton"));
                       }
                       else if (res)
                       {
                           UserName = temp;
                       }

                   }
                );



            });


        }

        /// <summary>
        /// Validation runs first on the UI thread and stops at the first failing rule. Only after
        /// it passes is the busy popup pushed and the registration sent.
        /// </summary>
        private async void DangKyAction()
        {
            if (Validaion())
            {
                // popup loading
                BusyPopupPage busyPopup = new BusyPopupPage();
                await busyPopup.PushOneRgPopup(true);

                await Task.Run(async () =>
                {
                    Models.MBase Model = new Models.MBase();

                    // UserName here is the server-checked value, not the raw name fields.
                    // TextPhone and TextCMND are sent as typed, not the stripped copies Validaion
                    // checked.
                    MNewCollaboratorUser_RQ data = new MNewCollaboratorUser_RQ()
                    {
                        UserName = UserName.ToString(),
                        Password = TextPass,
                        HoDem = TextLastName,
                        Ten = TextFirstName,
                        SoDienThoai = TextPhone,
                        Email = TextEmail,
                        SoCMND = TextCMND,
                        IdTinh = City.id,
                        IdHuyen = District.id,
                        phuongXa = Ward.id,
                        DiaChi = TextAddress
                    };

                    // Success requires both the request result and Model.isSuccess. Otherwise
                    // Model.message is shown, whatever the server returned or the new MBase held.
                    if (request.RequestHanhTrinh<Models.MBase, MNewCollaboratorUser_RQ>(ref Model, "/api/TrueData/RegisterCongTacVien", data) && Model.isSuccess)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The page is popped only from AlertMessage's callback, that is, after
                            // the user closes the success alert.
                            await Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotification"), App.translateMarkup.GetTranslate("RegisterSuccessMessage"), App.translateMarkup.GetTranslate("CloseButton"), async () =>
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            });
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.DisplayAlert(App.translateMarkup.GetTranslate("MessageBoxNotice"), Model.message, App.translateMarkup.GetTranslate("CloseButton"));
                        });
                    }
                });

                // This line is reached once the Task.Run body, including the request, has
                // finished. The alerts were only queued with BeginInvokeOnMainThread at that
                // point.
                await busyPopup.RemoveRgPopup(true);
            }
        }

        /// <summary>
        /// The popups are cached in fields and reused on later taps. Whether each one exists
        /// enforces the order: the district popup needs the city popup, and the ward popup needs
        /// the district popup.
        /// </summary>
        SelectedProvincialPopup popupCity;

        private async void SelectCityAction()
        {
            if (popupCity == null)
            {
                popupCity = new SelectedProvincialPopup();
            }

            // The chosen item arrives as the sender argument and is cast to MProvincial.
            popupCity.ItemSelected += (s, e) =>
            {
                City = (MProvincial)s;
            };

            await ExtensionMethods.PushOneRgPopup(popupCity, true);
        }

        SelectedDistrictPopup popupDistrict;

        private async void SelectDistrictAction()
        {
            if (popupDistrict == null && popupCity != null)
            {
                // The popup is built with the City current at first opening, and its handler is
                // attached only here. Later openings assign the current City to Provincial
                // instead.
                popupDistrict = new SelectedDistrictPopup(City);
                popupDistrict.ItemSelected += (s, e) =>
                {
                    District = (MDistrict)s;
                };
            }
            else if (popupDistrict != null)
            {
                popupDistrict.Provincial = City;
            }



            // If the province popup was never opened, popupDistrict is still null and nothing is
            // pushed.
            if (popupDistrict == null)
                return;

            await ExtensionMethods.PushOneRgPopup(popupDistrict, true);


        }

        SelectedWardPopup popupWard;

        private async void SelectWardAction()
        {
            // This uses the same caching as the district popup: it needs popupDistrict to exist,
            // is built with the current District, and has District reassigned on later openings.
            if (popupWard == null && popupDistrict != null)
            {
                popupWard = new SelectedWardPopup(District);
                popupWard.ItemSelected += (s, e) =>
                {
                    Ward = (MWard)s;
                };
            }
            else if (popupWard != null)
            {
                popupWard.District = District;
            }



            // Without a district popup there is no ward popup, so tapping ward before district
            // does nothing.
            if (popupWard == null)
                return;

            await ExtensionMethods.PushOneRgPopup(popupWard, true);
        }

        /// <summary>
        /// Flipping the flag also swaps PassIcon through the IsHidePass setter.
        /// </summary>
        private void ShowHidePassAction()
        {
            IsHidePass = !IsHidePass;
        }

        private void ShowHideConfirmPassAction()
        {
            IsHideConfirmPass = !IsHideConfirmPass;
        }



        /// <summary>
        /// The page is popped without awaiting the navigation.
        /// </summary>
        private void TroveAction()
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Checks fields in a fixed order and returns false at the first failure, after starting an
        /// alert that it does not await. The order is last name, first name, checked username, ID
        /// (optional), email (optional), phone (required), non-blank password, password strength,
        /// and confirmation match.
        /// </summary>
        private bool Validaion()
        {

            // Dots and commas are stripped from the phone and ID copies before checking, so
            // "0912.345.678" is checked as "0912345678". A null value becomes an empty string, so
            // the later checks never see null.
            string mSDT = (string.IsNullOrEmpty(TextPhone)) ? string.Empty : TextPhone.Replace(".", "").Replace(",", "");
            string mCMND = String.IsNullOrEmpty(TextCMND) ? string.Empty : TextCMND.Replace(".", "").Replace(",", "");
            if (string.IsNullOrEmpty(TextLastName))
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyLastNameMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                 {
                     InvalidLastNameCallback?.Invoke();
                 });
                return false;
            }

            if (string.IsNullOrEmpty(TextFirstName))
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyFirstNameMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                 {
                     InvalidFirstNameCallback?.Invoke();
                 });
                return false;
            }

            // UserName is set only by UsernameCheckingAction, so registration is blocked until
            // that check has passed.
            if (string.IsNullOrEmpty(UserName))
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyUsernameMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                 {

                 });
                return false;
            }

            if (!String.IsNullOrEmpty(mCMND))
            {
                // After stripping, the ID must be 9 to 12 characters long, and length is tested
                // before digits-only. For example, "123.456.789" becomes 9 digits and passes,
                // while "12345678" fails.
                if (mCMND.Length < 9 || mCMND.Length > 12)

                {
                    _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("InvadidIDLengthMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                      {
                          InvalidIdentifierCallback?.Invoke();
                      });
                    return false;
                }
                if (!mCMND.IsNumberOnly())
                {
                    _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("IDOnlyNumberMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                      {
                          InvalidIdentifierCallback?.Invoke();
                      });
                    return false;
                }
            }

            // Email is optional; only a non-blank value is validated.
            if (!TextEmail.IsEmptyOrWhiteSpaceOrNull())
            {
                if (!TextEmail.IsEmailValid())
                {
                    _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("InvalidEmailMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                      {
                          InvalidPasswordCallback?.Invoke();
                      });
                    return false;
                }
            }

            // Phone is required, and blank and badly formed values fail the same check. The
            // message depends on whether the stripped value is empty, so a whitespace-only phone
            // gets the invalid-format message.
            if (mSDT.IsEmptyOrWhiteSpaceOrNull() || !mSDT.IsPhoneNumber())
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), (String.IsNullOrEmpty(mSDT) ? App.translateMarkup.GetTranslate("EmptyPhoneMessage") : App.translateMarkup.GetTranslate("InvalidPhoneMessage")), App.translateMarkup.GetTranslate("CloseButton"), () =>
                  {
                      InvalidPhoneCallback?.Invoke();
                  });
                return false;
            }

            if (TextPass.IsEmptyOrWhiteSpaceOrNull())
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("EmptyPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                  {
                      InvalidPasswordCallback?.Invoke();
                  });
                return false;

            }

            // This runs only on a non-blank password; the strength rules themselves are in
            // IsStrongPassword.
            if (!TextPass.IsStrongPassword())
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("InvalidPasswordMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                  {
                      InvalidPasswordCallback?.Invoke();
                  });
                return false;
            }

            // This is an exact string comparison. It runs only after the password has passed, so a
            // mismatch message never hides a weak-password message.
            if (TextPass != TextConfirmPass)
            {
                _ = Application.Current.MainPage.AlertMessage(App.translateMarkup.GetTranslate("MessageBoxNotice"), App.translateMarkup.GetTranslate("PasswordNotMatchMessage"), App.translateMarkup.GetTranslate("CloseButton"), () =>
                  {
                      InvalidConfirmPasswordCallback?.Invoke();
                  });
                return false;
            }

            // Reaching here means every rule passed and no alert was started.
            return true;
        }
    }
}
