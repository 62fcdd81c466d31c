/*
 * Code-behind for a page that creates its own view model and binds to it. The view model can ask
 * the page to focus the store-name entry by raising an event.
 */
using GalteVio.ViewModels.RFID;
using Plugin.NFC;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.RFID
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivatedTruePointPage : ContentPage
    {
        VMActivatedTruePoint vmPageViewModel;
        public ActivatedTruePointPage()
        {
            InitializeComponent();
            vmPageViewModel = new VMActivatedTruePoint();
            BindingContext = vmPageViewModel;
            vmPageViewModel.FocusNameStore += FocusName;
        }
        void RadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Only the newly checked button updates maDinhDanh. Its Value must parse as an
            // integer, or int.Parse throws.
            if(e.Value) vmPageViewModel.maDinhDanh = int.Parse((sender as RadioButton).Value.ToString());
        }
        void FocusName()
        {
            txtNameStore.Focus();
        }
    }
}
