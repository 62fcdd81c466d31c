/*
 * A popup page shows a title, a message and one or two text buttons, puts itself on the popup
 * stack as soon as it is built, and can read the message aloud. Each constructor fills the labels,
 * builds the buttons, adds them to contentButton, pushes the page and then may start speech. Both
 * button handlers share the IsBusy flag: they remove the page, run the caller's callback, then
 * stop any speech through cts.
 */
using System;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Essentials;

using GalteVio.Common.Utils;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAlerPopPopup : PopupPage
    {
        private Button buttonConfirm;
        private Button buttonClose;
        private Action ActionClose;
        private Action ActionConfirm;
        /// <summary>
        /// Set on the first click of either button and never cleared, so repeated taps while the
        /// removal animation runs do nothing and at most one callback fires.
        /// </summary>
        private bool IsBusy = false;
        /// <summary>
        /// Stays null until StartSpeech has finished its locale lookup; CancelSpeech relies on that
        /// null check.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// This one-button form has no confirm action. The caller only needs to construct it,
        /// because the constructor shows the page itself.
        /// </summary>
        public CustomAlerPopPopup(string Title, string Content, string NameButtonClose, Action CloseEvent = null, double FontSize = 14, bool IsSpeak = false)
        {
            InitializeComponent();
            ActionClose = CloseEvent;

            this.txtTitle.Text = Title;
            this.txtContent.Text = Content;
            this.txtContent.FontSize = FontSize;

            this.buttonClose = this.buttonClose = new Button()
            {
                Text = NameButtonClose,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Blue,
                TextTransform = TextTransform.None,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14
            };

            this.buttonClose.Clicked += ButtonClose_Clicked;

            this.contentButton.Children.Add(this.buttonClose);


            this.PushOneRgPopup(true);
            if (IsSpeak)
            {
                StartSpeech(Content);
            }

        }
        /// <summary>
        /// This two-button form places close in column 0 and confirm in column 1 through the column
        /// and row overload of contentButton's Children.
        /// </summary>
        public CustomAlerPopPopup(string Title, string Content, string NameButtonClose, string NameConfirm, Action ConfirmEvent, Action CloseEvent = null, double FontSize = 14, bool IsSpeak = false)
        {
            InitializeComponent();
            ActionConfirm = ConfirmEvent;
            ActionClose = CloseEvent;

            this.txtTitle.Text = Title;
            this.txtContent.Text = Content;
            this.txtContent.FontSize = FontSize;

            this.buttonClose = this.buttonClose = new Button()
            {
                Text = NameButtonClose,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Bold,
                TextTransform = TextTransform.None,
                FontSize = 14
            };

            this.buttonConfirm = new Button()
            {
                Text = NameConfirm,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Bold,
                TextTransform = TextTransform.None,
                FontSize = 14
            };

            this.buttonConfirm.Clicked += ButtonConfirm_Clicked;
            this.buttonClose.Clicked += ButtonClose_Clicked;

            this.contentButton.Children.Add(this.buttonClose, 0, 0);
            this.contentButton.Children.Add(this.buttonConfirm, 1, 0);

            // Not awaited, so the constructor returns while the push animation is still running.
            PopupNavigation.Instance.PushAsync(this, true);

            if (IsSpeak)
            {
                StartSpeech(Content);
            }

        }

        /// <summary>
        /// The callback runs only after the page is removed, and speech is cancelled after the
        /// callback returns.
        /// </summary>
        private async void ButtonClose_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await PopupNavigation.Instance.RemovePageAsync(this, true);
            ActionClose?.Invoke();
            CancelSpeech();

        }

        /// <summary>
        /// Mirrors the close handler, but runs ActionConfirm, which may be null if a null action
        /// was passed.
        /// </summary>
        private async void ButtonConfirm_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await PopupNavigation.Instance.RemovePageAsync(this, true);
            ActionConfirm?.Invoke();
            CancelSpeech();
        }

        public void CancelSpeech()
        {
            // With no source yet, `?? true` makes this return, and a source already cancelled is
            // not cancelled twice.
            if (cts?.IsCancellationRequested ?? true)
            {
                return;
            }
            cts.Cancel();
        }
        /// <summary>
        /// Looks for a Vietnamese voice. On Android the locale needs both country "VN" and language
        /// "vi", while elsewhere any language containing "vi" in any case matches. The first match
        /// wins, and if none matches, l stays null.
        /// </summary>
        private async void StartSpeech(string Content)
        {
            var locales = await TextToSpeech.GetLocalesAsync();
            Locale l = null;
            foreach (Locale item in locales)
            {
                if (Device.RuntimePlatform == "Android")
                {
                    if (item.Country.Equals("VN") && item.Language.Equals("vi"))
                    {
                        l = item;
                        break;
                    }
                }
                else
                {
                    if (item.Language.ToLower().Contains("vi"))
                    {
                        l = item;
                        break;
                    }

                }

            }


            // Each call makes a new source, so CancelSpeech only reaches the most recent speech
            // request.
            cts = new CancellationTokenSource();
            await TextToSpeech.SpeakAsync(Content, new SpeechOptions
            {
                Pitch = 0.75f,
                Volume = 1.0f,
                Locale = l
            }, cts.Token);
        }
    }
}
