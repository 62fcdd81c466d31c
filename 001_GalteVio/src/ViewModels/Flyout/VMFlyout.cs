/*
 * Backs the flyout menu by building a fixed list of menu entries, exposing the signed-in member's
 * flag, name and email, and providing a command that opens the sign-in popup. The constructor
 * fills the menu, creates the command and reads the sign-in values once from
 * Application.Current.Properties. It then subscribes to a MessagingCenter message keyed by the
 * SignInChanged description, so each later message re-reads the same properties. Property setters
 * raise change notifications so bound views refresh.
 */
using GalteVio.Common.Utils;
using static GalteVio.Enums.EnumList;
using GalteVio.Models.Account;
using GalteVio.Models.Flyout;
using GalteVio.Service.Implement;
using GalteVio.Service.Interface;
using GalteVio.ViewModels.BindingContextExtend;
using GalteVio.Views;
using GalteVio.Views.AboutUs;
using GalteVio.Views.Account;
using GalteVio.Views.PopupView;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels.Flyout
{
    internal class VMFlyout : BindingExtent
    {
        /// <summary>
        /// Resolved once at construction and only queried on non-iOS platforms by StartusBarHeight.
        /// </summary>
        private IDeviceStatusBar statusBar = DependencyService.Get<IDeviceStatusBar>();
        ObservableCollection<MFlyoutMenuItem> menuItems;
        bool isSignedIn;
        string member_name;
        string member_email;
        ICommand signInCommand;
        public VMFlyout()
        {
            InitMenuItems();
            signInCommand = new Command(ShowSignInPopup);
            // Reads the sign-in values before subscribing, so the bound properties hold values
            // before any message arrives; the keys "supplier_id", "supplier_name" and
            // "supplier_email" must already exist, and "supplier_id" must hold a bool, or the
            // lookup or cast throws.
            SignInChanged("");
            // The subscription's sender type is string, and the sender is passed to SignInChanged,
            // which ignores it.
            MessagingCenter.Instance.Subscribe<string>(this, SharedPreferencesList.SignInChanged.GetDescription(), SignInChanged);
        }
        /// <summary>
        /// Called with the message payload, which is ignored; all values are re-read from
        /// application properties. The sign-in flag is a bool cast of "supplier_id".
        /// </summary>
        private void SignInChanged(string obj)
        {
            IsSignedIn = (bool)Application.Current.Properties["supplier_id"];
            // ToString is called directly on the stored value, so a stored null throws here.
            Member_name = (Application.Current.Properties["supplier_name"]).ToString();
            Member_email = (Application.Current.Properties["supplier_email"]).ToString();
        }
        private void InitMenuItems()
        {
            // Ids are 0, 1, 3 and 4. The sign-out entry has no TargetType, so it names no page to
            // open. The icon strings are font glyph code points.
            menuItems = new ObservableCollection<MFlyoutMenuItem>(new[]
            {
                new MFlyoutMenuItem {Id = 0,Icon = "\uF015", Title="Trang chủ", TargetType=typeof(MainPage) },
                new MFlyoutMenuItem {Id = 1, Icon = "\uF2C2", Title="Hồ sơ", TargetType=typeof(Profile) },
                new MFlyoutMenuItem {Id = 3, Icon = "\uF05A", Title="Về chúng tôi", TargetType=typeof(SelectPage) },
                
                new MFlyoutMenuItem {Id = 4,Icon = "\uF08B", Title="Đăng xuất" },
            });
        }
        /// <summary>
        /// The startus bar height.
        /// </summary>
        public int StartusBarHeight
        {
            get
            {
                // On iOS the height is a constant chosen from the screen height: 800 or less, or
                // 1000 or more, gives 24; anything in between, for example 812, gives 44.
                if(Device.RuntimePlatform == "iOS")
                {
                    if (App.ScreenHeight <= 800 || App.ScreenHeight >= 1000 )
                    {
                        return 24;
                    }
                    else
                        return 44;
                }
                // On other platforms the service is asked again on every read; the value is not
                // cached.
                return statusBar.GetHeight();
            }
        }
        /// <summary>
        /// The menu items.
        /// </summary>
        public ObservableCollection<MFlyoutMenuItem> MenuItems
        {
            get => menuItems;
            set
            {
                menuItems = value;
                OnPropertyChanged(nameof(MenuItems));
            }
        }
        /// <summary>
        /// The is signed in.
        /// </summary>
        public bool IsSignedIn
        {
            get => isSignedIn;
            set => SetProperty(ref isSignedIn, value);
        }

        /// <summary>
        /// The member name.
        /// </summary>
        public string Member_name
        {
            get => member_name;
            set
            {
                member_name = value;
                OnPropertyChanged(nameof(Member_name));
            }
        }

        /// <summary>
        /// The member email.
        /// </summary>
        public string Member_email
        {
            get => member_email;
            set
            {
                member_email = value;
                OnPropertyChanged(nameof(Member_email));
            }
        }

        /// <summary>
        /// Gets or sets the sign in command.
        /// </summary>
        /// <value>
        /// The sign in command.
        /// </value>
        public ICommand SignInCommand
        {
            get => signInCommand;
            set
            {
                signInCommand=value;
                OnPropertyChanged(nameof(SignInCommand));
            }
        }

        /// <summary>
        /// Each call creates a new popup and pushes it onto the Rg.Plugins popup stack, so repeated
        /// taps can stack several popups.
        /// </summary>
        private async void ShowSignInPopup()
        {
            SignInPopup signInPopup = new SignInPopup();
            await PopupNavigation.Instance.PushAsync(signInPopup);
        }
    }
}
