// Stand-in for Rg.Plugins.Popup: PopupPage, a ContentPage shown over the current page through
// PopupNavigation.Instance. Its lifecycle hooks run from PopupNavigation's push and removal.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        /// <summary>Carried: whether taps on the background pass to the page below.</summary>
        public bool BackgroundInputTransparent { get; set; }

        /// <summary>Carried: how the popup comes in and goes out (nothing is drawn here).</summary>
        public PopupAnimation Animation { get; set; }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>The back button closes the popup.</summary>
        protected override bool OnBackButtonPressed()
        {
            PopupNavigation.Instance.RemovePageAsync(this);
            return true;
        }

        protected virtual void OnAppearingAnimationBegin() { }
        protected virtual void OnAppearingAnimationEnd() { }
        protected virtual void OnDisappearingAnimationBegin() { }
        protected virtual void OnDisappearingAnimationEnd() { }
        protected virtual Task OnAppearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationEndAsync() => Task.CompletedTask;

        internal async Task AppearAsync()
        {
            OnAppearingAnimationBegin();
            await OnAppearingAnimationBeginAsync();
            SendAppearing();
            OnAppearingAnimationEnd();
            await OnAppearingAnimationEndAsync();
        }

        internal async Task DisappearAsync()
        {
            OnDisappearingAnimationBegin();
            await OnDisappearingAnimationBeginAsync();
            SendDisappearing();
            OnDisappearingAnimationEnd();
            await OnDisappearingAnimationEndAsync();
        }
    }
}
