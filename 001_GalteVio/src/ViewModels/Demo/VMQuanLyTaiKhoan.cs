/*
 * Builds the gate functions offered to a user from the user's ForType and opens a settings page
 * for the one tapped. The constructor fills List from ForType and sets NameUser from FullName.
 * ClickPage passes the chosen MGateUser to SUTruePointSettingPage.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Models.Demo;
using GalteVio.Models.GateUser;
using GalteVio.Views.Demo;
using GalteVio.Service.Interface;
using Xamarin.Essentials;
using GalteVio.Common.Utils;

namespace GalteVio.ViewModels.Demo
{
    public class VMQuanLyTaiKhoan : BindingExtent
    {
        string _nameUser;
        ObservableCollection<MGateUser> _list;
        public VMQuanLyTaiKhoan(InfoUser info)
        {
            _list = new ObservableCollection<MGateUser>();
            ClickPage = new Command<MGateUser>(SelectAction);
            // List must exist before this call, which is why _list is created first.
            SetFuctionUser(info.ForType);
            NameUser = info.FullName;
        }

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string NameUser
        {
            get
            {
                return _nameUser;
            }
            set
            {
                _nameUser = value;
                OnPropertyChanged("NameUser"); ;
            }
        }

        public ObservableCollection<MGateUser> List
        {
            get
            {
                return _list;
            }
            set
            {
                SetProperty(ref _list, value);
            }
        }

        public Command ClickPage { get; set; }

        /// <summary>
        /// Maps ForType to menu entries: 1, 2 and 3 give warehouse functions, 5 gives TruePoint
        /// activation, and 4 or any other value leaves the list empty. Only entries given
        /// ChucNangClient 25, 26 or 19 match a case in VMInputPoached's switches.
        /// </summary>
        void SetFuctionUser(int fortype)
        {
            switch (fortype)
            {
                case 1:
                    {
                        List.Add(new MGateUser { ChucNangSerVer = 1, gate_name = "Nhập kho nguyên liệu" });
                        List.Add(new MGateUser { ChucNangSerVer = 1, gate_name = "Xuất kho nguyên liệu" });
                    }
                    break;
                case 2:
                    {
                        List.Add(new MGateUser { ChucNangSerVer = 2, gate_name = "Nhập kho chế biến" });
                        List.Add(new MGateUser { ChucNangSerVer = 2, gate_name = "Xuất kho chế biến" });
                        // ChucNangClient selects client-side behaviour, while ChucNangSerVer is
                        // what VMInputPoached sends as EnumChucNang.
                        List.Add(new MGateUser { ChucNangClient = 25, ChucNangSerVer = 3, gate_name = "Nhập kho lưu thông" });
                        List.Add(new MGateUser { ChucNangClient = 26, ChucNangSerVer = 3, gate_name = "Kích hoạt lưu thông" });
                        List.Add(new MGateUser { ChucNangSerVer = 3, gate_name = "Xuất kho bán hàng" });
                    }
                    break;
                case 3:
                    {
                        List.Add(new MGateUser { ChucNangSerVer = 4, gate_name = "Nhập kho đại lý" });
                        List.Add(new MGateUser { ChucNangSerVer = 4, gate_name = "Xuất kho đại lý" });
                    }
                    break;
                case 4:
                    break;
                case 5:
                    {
                        List.Add(new MGateUser { ChucNangClient = 19, ChucNangSerVer = 4, gate_name = "Kích hoạt TruePoint" });
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ignores a null selection and swallows any exception from the unawaited push.
        /// </summary>
        void SelectAction(MGateUser gateUser)
        {
            try
            {
                if (gateUser != null)
                {
                    Application.Current.MainPage.Navigation.PushAsync(new SUTruePointSettingPage(gateUser));
                }
            }
            catch { }
        }
    }
}
