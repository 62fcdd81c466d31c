using BeldaNex;
using Xamarin.Forms;

namespace GalteVio.Views.Logistic
{
    // The names the code-built InitializeComponent assigns, its back handler and the constructor.
    public partial class DeliveryCustomerPage
    {
        private Grid gridNavBar;
        private RowDefinition statusBarRow;
        private RowDefinition navBarRow;
        private Button btnNavBarBack;
        private Label lblNavTitle;
        private BorderlessEntry txtTen;
        private BorderlessEntry txtSoDienThoai;
        private Grid scanLogo;

        public DeliveryCustomerPage()
        {
            InitializeComponent();
        }

        private void btnNavBarBack_Clicked(object sender, System.EventArgs e)
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(BindingContext, "NFCMessageReceived_eliveryCustomer");
            Navigation.PopAsync();
        }
    }
}
