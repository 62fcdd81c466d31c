/*
 * Shows a popup page with a title and a body that is either a caller-built layout or a bold,
 * centered text label. The page is bound to a view model whose close command is either supplied by
 * the caller or, by default, pops the topmost popup.
 */
using GalteVio.ViewModels.BindingContextExtend;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDisplayAlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Each constructor creates this after adding the content and sets it as BindingContext, so
        /// bindings on this page resolve against its CloseCmd.
        /// </summary>
        VMCustomDisplayAlertPopup vmCustomDisplayAlert;
        public CustomDisplayAlertPopup(string Title, StackLayout slContent, Command closeCmd = null)
        {
            // InitializeComponent must run first, because it creates lblTitle and gridContent,
            // which the next lines use.
            InitializeComponent();
            lblTitle.Text= Title;
            gridContent.Children.Add(slContent);
            vmCustomDisplayAlert = new VMCustomDisplayAlertPopup(closeCmd);
            BindingContext = vmCustomDisplayAlert;
        }
        public CustomDisplayAlertPopup(string Title, string strContent, Command closeCmd = null)
        {
            InitializeComponent();
            lblTitle.Text = Title;

            var lblContent = new Label()
            {
                Text = strContent,
                TextColor = Color.Black,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,

            };
            gridContent.Children.Add(lblContent);
            vmCustomDisplayAlert = new VMCustomDisplayAlertPopup(closeCmd);
            BindingContext = vmCustomDisplayAlert;
        }
    }

    public class VMCustomDisplayAlertPopup : BindingExtent
    {
        /// <summary>
        /// Đóng popup
        /// </summary>
        public Command CloseCmd { get; set; }
        public VMCustomDisplayAlertPopup(Command closeCmd = null)
        {
            // A caller-supplied command fully replaces the default, so it must close the popup
            // itself if that is needed.
            if (closeCmd == null)
                CloseCmd = new Command(CloseAct);
            else CloseCmd = closeCmd;
        }

        /// <summary>
        /// Đóng 
        /// </summary>
        private void CloseAct()
        {
            //Close the top popup
            if (PopupNavigation.Instance.PopupStack?.Count > 0)
            {
                // The returned task is not awaited, so CloseAct returns before the pop completes.
                PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
