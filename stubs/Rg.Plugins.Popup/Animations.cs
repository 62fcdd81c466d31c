// Stand-in for Rg.Plugins.Popup: the popup animations the XAML sets on PopupPage.Animation.
// They carry their settings; nothing is drawn here, so a popup shows at once.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public abstract class PopupAnimation : BindableObject
    {
        public static readonly BindableProperty DurationInProperty =
            BindableProperty.Create(nameof(DurationIn), typeof(uint), typeof(PopupAnimation), 200u);
        public static readonly BindableProperty EasingInProperty =
            BindableProperty.Create(nameof(EasingIn), typeof(Easing), typeof(PopupAnimation), Easing.Linear);
        public static readonly BindableProperty EasingOutProperty =
            BindableProperty.Create(nameof(EasingOut), typeof(Easing), typeof(PopupAnimation), Easing.Linear);
        public static readonly BindableProperty HasBackgroundAnimationProperty =
            BindableProperty.Create(nameof(HasBackgroundAnimation), typeof(bool), typeof(PopupAnimation), false);

        public uint DurationIn { get => (uint)GetValue(DurationInProperty); set => SetValue(DurationInProperty, value); }
        public Easing EasingIn { get => (Easing)GetValue(EasingInProperty); set => SetValue(EasingInProperty, value); }
        public Easing EasingOut { get => (Easing)GetValue(EasingOutProperty); set => SetValue(EasingOutProperty, value); }
        public bool HasBackgroundAnimation { get => (bool)GetValue(HasBackgroundAnimationProperty); set => SetValue(HasBackgroundAnimationProperty, value); }
    }

    public class FadeAnimation : PopupAnimation { }

    public enum MoveAnimationOptions { Center, Bottom }

    public class MoveAnimation : PopupAnimation
    {
        public static readonly BindableProperty PositionInProperty =
            BindableProperty.Create(nameof(PositionIn), typeof(MoveAnimationOptions), typeof(MoveAnimation), MoveAnimationOptions.Bottom);
        public static readonly BindableProperty PositionOutProperty =
            BindableProperty.Create(nameof(PositionOut), typeof(MoveAnimationOptions), typeof(MoveAnimation), MoveAnimationOptions.Bottom);

        public MoveAnimationOptions PositionIn { get => (MoveAnimationOptions)GetValue(PositionInProperty); set => SetValue(PositionInProperty, value); }
        public MoveAnimationOptions PositionOut { get => (MoveAnimationOptions)GetValue(PositionOutProperty); set => SetValue(PositionOutProperty, value); }
    }
}
