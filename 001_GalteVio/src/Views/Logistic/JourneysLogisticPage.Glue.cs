using Xamarin.Forms;

namespace GalteVio.Views.Logistic
{
    // The names the code-built InitializeComponent assigns, and its back handler.
    public partial class JourneysLogisticPage
    {
        private Grid gridNavBar;
        private RowDefinition statusBarRow;
        private RowDefinition navBarRow;
        private Button btnNavBarBack;
        private Label lblNavTitle;

        private void btnNavBarBack_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
