// Stand-in for Xamarin.CommunityToolkit: AnimationBehavior (plays its ScaleAnimation each time the
// named event of its view fires) and EventToCommandBehavior (runs its Command each time the named
// event fires; its bindings resolve against the view's BindingContext).
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class AnimationBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(AnimationBehavior));
        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(ScaleAnimation), typeof(AnimationBehavior));

        Action unsubscribe;
        bool animating;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ScaleAnimation AnimationType { get => (ScaleAnimation)GetValue(AnimationTypeProperty); set => SetValue(AnimationTypeProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            unsubscribe = EventHook.Subscribe(bindable, EventName, () => Animate(bindable));
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            unsubscribe?.Invoke();
            base.OnDetachingFrom(bindable);
        }

        // The animation's own changes (Scale) raise events too: they are not replayed.
        async void Animate(VisualElement view)
        {
            if (animating || AnimationType == null)
                return;
            animating = true;
            try { await AnimationType.Animate(view); }
            finally { animating = false; }
        }
    }

    /// <summary>Grows the view to Scale and back to its size, over Duration milliseconds.</summary>
    public class ScaleAnimation : BindableObject
    {
        public static readonly BindableProperty ScaleProperty =
            BindableProperty.Create(nameof(Scale), typeof(double), typeof(ScaleAnimation), 1.2);
        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(uint), typeof(ScaleAnimation), 250u);
        public static readonly BindableProperty EasingProperty =
            BindableProperty.Create(nameof(Easing), typeof(Easing), typeof(ScaleAnimation), Easing.Linear);

        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public uint Duration { get => (uint)GetValue(DurationProperty); set => SetValue(DurationProperty, value); }
        public Easing Easing { get => (Easing)GetValue(EasingProperty); set => SetValue(EasingProperty, value); }

        public async Task Animate(VisualElement view)
        {
            await view.ScaleTo(Scale, Duration / 2, Easing);
            await view.ScaleTo(1, Duration / 2, Easing);
        }
    }

    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        Action unsubscribe;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            unsubscribe = EventHook.Subscribe(bindable, EventName, () =>
            {
                if (Command?.CanExecute(null) == true)
                    Command.Execute(null);
            });
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            unsubscribe?.Invoke();
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;
    }

    /// <summary>Subscribes an action to an event found by name, whatever its handler type.</summary>
    static class EventHook
    {
        internal static Action Subscribe(object source, string eventName, Action action)
        {
            var info = source.GetType().GetRuntimeEvent(eventName)
                ?? throw new ArgumentException($"{source.GetType().Name} has no event {eventName}");
            var relay = new Relay { Action = action };
            var handler = Delegate.CreateDelegate(info.EventHandlerType, relay, typeof(Relay).GetMethod(nameof(Relay.On)));
            info.AddEventHandler(source, handler);
            return () => info.RemoveEventHandler(source, handler);
        }

        sealed class Relay
        {
            public Action Action;
            public void On(object sender, object args) => Action();
        }
    }
}
