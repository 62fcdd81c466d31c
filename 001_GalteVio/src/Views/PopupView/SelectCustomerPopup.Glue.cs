using BeldaNex;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    // The names the code-built InitializeComponent assigns, and its two row templates, which stand
    // in the pieces as CreateCustomerItemTemplate (system receivers) and CreateCustomerItem (loyal customers).
    public partial class SelectCustomerPopup
    {
        /// <summary>What the sender of ResultEvent means.</summary>
        public enum ItemSelected { TruePoint = 1, Customer = 0, AddNew = 2 }

        private SelectCustomerPopup PageView;
        private SearchBarNoUnline searchBar;
        private TabView tabView;
        private ListView LvHeThong;
        private CollectionView LvKhachQuen;

        private sealed class SystemCustomerItemTemplate
        {
            internal SelectCustomerPopup root;
            internal object LoadDataTemplate() => root.CreateCustomerItemTemplate().CreateContent();
        }

        private sealed class LoyalCustomerItemTemplate
        {
            internal SelectCustomerPopup root;
            internal object LoadDataTemplate() => root.CreateCustomerItem();
        }
    }
}
