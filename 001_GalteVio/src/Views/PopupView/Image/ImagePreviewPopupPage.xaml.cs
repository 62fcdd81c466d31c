/*
 * Shows a full-screen popup with an image loaded from a URL, which the user can zoom with a pinch
 * and move with a pan. The pinch handler keeps currentScale between 1 and 2 and applies it to img.
 * The pan handler reads currentScale to decide how far the image may travel before it is pulled
 * back within App.ScreenWidth and App.ScreenHeight. The close button removes the popup, and the
 * overridden lifecycle, animation and input hooks only pass through to PopupPage.
 */
using GalteVio.Common.Utils;

using Rg.Plugins.Popup.Pages;

using System;
using System.Linq;
using System.Threading.Tasks;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView.Image
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePreviewPopupPage : PopupPage
    {
        public ImagePreviewPopupPage(string imageSource)
        {
            InitializeComponent();
            // A non-blank string becomes a UriImageSource; otherwise the source set in XAML stays,
            // and a string that is not an absolute URI makes the Uri constructor throw.
            if (!imageSource.IsEmptyOrWhiteSpaceOrNull())
            {
                img.Source = new UriImageSource()
                {
                    Uri = new Uri(imageSource)
                };
            }
        }

        #region -- Overrided methods --

        /// <summary>
        /// This override and those below call only the base method, so their behavior is
        /// PopupPage's default.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #endregion

        #region -- Animations --

        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }


        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }

        #endregion

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }

        /// <summary>
        /// Button Close
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await this.RemoveRgPopup(true);
        }

        /// <summary>
        /// The zoom is shared with the pan handler, and xOffset/yOffset hold the image's settled
        /// translation after the last pan.
        /// </summary>
        double currentScale = 1;
        double startScale = 1;
        double originalWidth;
        double originalHeight;
        double xOffset = 0;
        double yOffset = 0;

        /// <summary>
        /// Moving image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var v = this.img;
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // TotalX and TotalY are measured from the start of this pan, so the offset
                    // stored at the end of the previous pan is added to keep the image from
                    // jumping back.
                    double newX = xOffset + e.TotalX;
                    double newY = yOffset + e.TotalY;
                    // A zero length moves the image at once, so it follows the finger.
                    v.TranslateTo(newX, newY, length: 0, easing: Easing.SpringIn);
                    break;
                case GestureStatus.Completed:
                    //store the translation applied during the pan
                    xOffset = v.TranslationX;
                    yOffset = v.TranslationY;

                    // When the image is not zoomed, it is recentred.
                    if (currentScale == 1)
                    {
                        xOffset = 0;
                        yOffset = 0;
                    }

                    // Horizontal movement is allowed only when the scaled width exceeds the
                    // screen; for example, width 300 at scale 2 gives 600, and an xOffset of 350
                    // on a 400-wide screen is past 300, so it becomes 300 - 200 = 100.
                    if (img.Width * currentScale <= App.ScreenWidth)
                    {
                        xOffset = 0;
                    }
                    else
                    {
                        if (xOffset > img.Width * currentScale / 2)
                        {
                            xOffset = img.Width * currentScale / 2 - App.ScreenWidth / 2;
                        }

                        if (xOffset < -(img.Width * currentScale) / 2)
                        {
                            xOffset = -(img.Width * currentScale / 2 - App.ScreenWidth / 2);
                        }
                    }
                    
                    // The vertical clamp mirrors the horizontal one, using the scaled height and
                    // App.ScreenHeight, and resets yOffset to 0 when the image fits.
                    if (img.Height * currentScale > App.ScreenHeight)
                    {
                        if (yOffset > img.Height * currentScale / 2)
                        {
                            yOffset = img.Height * currentScale / 2 - App.ScreenHeight / 2;
                        }

                        if (yOffset < -(img.Height * currentScale) / 2)
                        {
                            yOffset = -(img.Height * currentScale / 2 - App.ScreenHeight / 2);
                        }
                    }
                    else
                    {
                        yOffset = 0;
                    };

                    // The image eases into the clamped position over 300 ms, and the clamped
                    // values become the base for the next pan.
                    v.TranslateTo(xOffset, yOffset, length: 300, easing: Easing.SpringIn);

                    break;
            }
        }

        /// <summary>
        /// Scale image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PinchGestureRecognizer_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            var v = img;
            if (e.Status == GestureStatus.Started)
            {
                startScale = e.Scale;
                // Centre anchors make the zoom grow outward from the middle of the image.
                v.AnchorX = 0.5;
                v.AnchorY = 0.5;
            }

            if (e.Status == GestureStatus.Running)
            {
                // Each update adds its change to the running zoom, so 1.5 with an update of 1.1
                // becomes 1.6, and the result is then held within 1 to 2.
                currentScale += (e.Scale - 1);
                currentScale = Math.Max(1, currentScale);
                currentScale = Math.Min(2, currentScale);
                if (currentScale > 2)
                {
                    currentScale = 2;
                }

                v.Scale = currentScale;
            }
        }
    }
}
