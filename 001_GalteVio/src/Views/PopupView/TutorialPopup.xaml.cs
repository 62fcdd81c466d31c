/*
 * Shows a popup whose XAML element AlerContent drifts upward in an endless loop from construction
 * on.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPopup : PopupPage
    {
        public TutorialPopup()
        {
            InitializeComponent();
            CreateAnimation();
        }

        void CreateAnimation()
        {
            var sloganAnimation = new Animation(d => AlerContent.TranslationY = d, 0, -10);

            var animation = new Animation();
            animation.Add(0, 1, sloganAnimation);
            // Each 2000 ms cycle slides it linearly from 0 to -10, then restarts at 0 without
            // easing back.
            animation.Commit(this, "sloganAnimation", length: 2000, easing: Easing.Linear, repeat: () => true);
        }
    }
}
