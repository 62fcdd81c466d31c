// Stand-in for Rg.Plugins.Popup: the popup animations the XAML sets on PopupPage.Animation.
// They carry their settings; nothing is drawn here, so a popup shows at once.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public abstract class PopupAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; }
    }

    public class FadeAnimation : PopupAnimation { }

    public enum MoveAnimationOptions { Center, Bottom }

    public class MoveAnimation : PopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Bottom;
        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Bottom;
    }
}
