// Stand-in for Xamarin.CommunityToolkit: StateLayout, attached to a layout, shows the StateView of
// the layout's current state (for LayoutState.Custom, the one whose CustomStateKey matches
// CurrentCustomStateKey) as one of the layout's children; the other StateViews are taken out.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum LayoutState { None, Loading, Success, Custom }

    public class StateView : ContentView
    {
        public LayoutState StateKey { get; set; }
        public string CustomStateKey { get; set; }
    }

    public static class StateLayout
    {
        public static readonly BindableProperty CurrentStateProperty =
            BindableProperty.CreateAttached("CurrentState", typeof(LayoutState), typeof(StateLayout), LayoutState.None,
                propertyChanged: (b, o, n) => Refresh(b));
        public static readonly BindableProperty CurrentCustomStateKeyProperty =
            BindableProperty.CreateAttached("CurrentCustomStateKey", typeof(string), typeof(StateLayout), null,
                propertyChanged: (b, o, n) => Refresh(b));
        public static readonly BindableProperty StateViewsProperty =
            BindableProperty.CreateAttached("StateViews", typeof(IList<StateView>), typeof(StateLayout), null,
                defaultValueCreator: b =>
                {
                    var views = new ObservableCollection<StateView>();
                    views.CollectionChanged += (s, e) => Refresh(b);
                    return views;
                });

        public static void SetCurrentState(BindableObject b, LayoutState value) => b.SetValue(CurrentStateProperty, value);
        public static IList<StateView> GetStateViews(BindableObject b) => (IList<StateView>)b.GetValue(StateViewsProperty);

        static void Refresh(BindableObject b)
        {
            if (!(b is Layout<View> layout))
                return;
            var state = (LayoutState)b.GetValue(CurrentStateProperty);
            var key = (string)b.GetValue(CurrentCustomStateKeyProperty);
            var shown = state == LayoutState.None ? null : GetStateViews(b).FirstOrDefault(v =>
                v.StateKey == state && (state != LayoutState.Custom || v.CustomStateKey == key));
            foreach (var view in layout.Children.OfType<StateView>().Where(v => v != shown).ToList())
                layout.Children.Remove(view);
            if (shown != null && !layout.Children.Contains(shown))
                layout.Children.Add(shown);
        }
    }
}
