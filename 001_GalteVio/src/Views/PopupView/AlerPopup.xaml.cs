/*
 * A popup page shows a title, a message and an optional check icon, with either one close button
 * or a close button plus a confirm button and an optional text box. Tapping close raises
 * CloseEvent and tapping confirm raises ResultEvent with the box's text; both then pop every open
 * popup. Handlers must be attached before a tap to see the event.
 */
using GalteVio.Resources.Font;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using GalteVio.Common.Markups;
using BeldaNex;
using Rg.Plugins.Popup.Animations;

namespace GalteVio.Views.PopupView
{
    public partial class AlerPopup : PopupPage
    {
        /// <summary>
        /// Raised with a null sender and the current txtResult.Text, which may be null or empty
        /// when the input is hidden or untouched.
        /// </summary>
        public event EventHandler<string> ResultEvent;
        public event EventHandler CloseEvent;
        /// <summary>
        /// Single-button form: the only button, red and 150 wide, runs ClosePage, so ResultEvent is
        /// never raised here.
        /// </summary>
        public AlerPopup(string title, string content, string namebutton, bool isIonCheck = false)
        {
            InitializeComponent();
            lblThongBao.Text = title;
            lblIcon.IsVisible = isIonCheck;
            lblTConten.Text = content;
            StactButton.Children.Add(new Button
            {
                BackgroundColor = Color.FromHex("#ED2226"),
                TextColor = Color.White,
                Text = namebutton,
                FontAttributes = FontAttributes.Bold,
                TextTransform = TextTransform.None,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 40,
                WidthRequest = 150,
                CornerRadius = 3,
                Command = new AsyncCommand(ClosePage)
            });
        }


        /// <summary>
        /// The text box is shown only when Placeholder is non-empty; with the default "" it stays
        /// hidden, but the confirm button still works.
        /// </summary>
        public AlerPopup(string title, string content, string namebuttonclose,string namebuttonOk,string Placeholder="",bool isIonCheck=false)
        {
            InitializeComponent();
            lblThongBao.Text = title;
            lblIcon.IsVisible = isIonCheck;
            lblTConten.Text = content;
            Input.IsVisible = !string.IsNullOrEmpty(Placeholder);
            if (!string.IsNullOrEmpty(Placeholder))
            {
                txtResult.Placeholder = Placeholder;
            }
            // Added first, so the red close button sits before the grey confirm button in
            // StactButton.
            StactButton.Children.Add(new Button
            {
                BackgroundColor = Color.FromHex("#ED2226"),
                TextColor = Color.White,
                Text = namebuttonclose,
                FontAttributes = FontAttributes.Bold,
                TextTransform = TextTransform.None,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 40,
                CornerRadius = 3,
                WidthRequest = 125,
                Command = new AsyncCommand(ClosePage)
            });
            StactButton.Children.Add(new Button
            {
                BackgroundColor = Color.FromHex("#E0E0E0"),
                TextColor = Color.Black,
                Text = namebuttonOk,
                FontAttributes = FontAttributes.Bold,
                TextTransform = TextTransform.None,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 40,
                CornerRadius = 3,
                WidthRequest = 125,
                Command = new AsyncCommand(ResultEvenAction)
            });
        }

        private async Task ClosePage()
        {
            CloseEvent?.Invoke(null, EventArgs.Empty);
            // PopAllAsync clears the whole popup stack, so any popup opened beneath this one
            // closes too.
            await PopupNavigation.Instance.PopAllAsync();
        }
        private async Task ResultEvenAction()
        {

            // Raised before popping, so handlers run while the popup is still on screen.
            ResultEvent?.Invoke(null, txtResult.Text);

            await PopupNavigation.Instance.PopAllAsync();
        }
        public void SetMessage(string Message)
        {
            lblTConten.Text = Message;
        }
    }
}
