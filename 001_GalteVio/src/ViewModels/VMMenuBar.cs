/*
 * Supplies a side menu's items and one command for bindings. The constructor builds the command
 * and the four-entry collection. Running the command opens the root page's flyout rather than
 * acting on a chosen entry.
 */
using GalteVio.Views.Flyout;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.ViewModels
{
    class VMMenuBar : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private ICommand _menuCommand;
        /// <summary>
        /// The name is passed explicitly and must match this property's name for bindings to
        /// refresh.
        /// </summary>
        public ICommand _MenuCommand { get => _menuCommand; set { _menuCommand = value; OnPropertyChanged("_MenuCommand"); } }
        public ObservableCollection<Menu> Menus { get; set; }
        public VMMenuBar()
        {
            _menuCommand = new Command(MenuAction);
            Menus = GetMenus();
        }
        private ObservableCollection<Menu> GetMenus()
        {
            return new ObservableCollection<Menu>
            {
                new Menu{Icon = "\uF007", Title = "PROFILE"},
                new Menu{Icon = "\uF554", Title = "ACTIVITY"},
                new Menu{Icon = "\uF2C2", Title = "ABOUT US"},
                new Menu{Icon = "\uF08B", Title = "SIGN OUT"},
            };
        }
        private async void MenuAction()
        {
            // Expects the main page to be a NavigationPage whose root page is a FlyPage; setting
            // IsPresented shows its flyout pane.
            var mainPage = (Application.Current.MainPage as NavigationPage).RootPage as FlyPage;
            mainPage.IsPresented = true;
        }

    }
}
