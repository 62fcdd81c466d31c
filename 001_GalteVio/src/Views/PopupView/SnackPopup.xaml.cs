/*
 * Popup page showing a title, a message and an optional icon; Cancel raises CloseEvent, then
 * closes the open popups.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using System;


namespace GalteVio.Views.PopupView
{
    public partial class SnackPopup : PopupPage
    {
        public event EventHandler<string> ResultEvent;
        public event EventHandler CloseEvent;

        /// <summary>
        /// The icon stays hidden unless showIcon is passed as true.
        /// </summary>
        public SnackPopup(string title, string content, bool showIcon = false)
        {
            InitializeComponent();
            lblThongBao.Text = title;
            lblIcon.IsVisible = showIcon;
            lblTConten.Text = content;
        }
             

        protected async Task Cancel()
        {
            // Handlers run before the pop, and get a null sender.
            if (CloseEvent != null)
                CloseEvent(null, EventArgs.Empty);
            // Pops every open popup, not just this one.
            await PopupNavigation.Instance.PopAllAsync();
        }
        /// <summary>
        /// Replaces the content text the constructor set.
        /// </summary>
        public void SetMessage(string Message)
        {
            lblTConten.Text = Message;
        }
    }
}
