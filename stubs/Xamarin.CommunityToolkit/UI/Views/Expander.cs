// Stand-in for Xamarin.CommunityToolkit: Expander, a Header always shown above a Content that is
// shown only while IsExpanded. A tap on the Header (its TapGestureRecognizer) toggles IsExpanded.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty("Content")]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: OnPartChanged);
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: OnPartChanged);
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { if (((Expander)b).Content is View content) content.IsVisible = (bool)n; });

        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();

        public Expander()
        {
            Spacing = 0;
            headerTap.Tapped += (s, e) => { if (IsEnabled) IsExpanded = !IsExpanded; };
        }

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        static void OnPartChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            if (oldValue is View oldHeader && oldHeader.GestureRecognizers.Contains(expander.headerTap))
                oldHeader.GestureRecognizers.Remove(expander.headerTap);
            expander.Children.Clear();
            if (expander.Header != null)
            {
                if (!expander.Header.GestureRecognizers.Contains(expander.headerTap))
                    expander.Header.GestureRecognizers.Add(expander.headerTap);
                expander.Children.Add(expander.Header);
            }
            if (expander.Content != null)
            {
                expander.Content.IsVisible = expander.IsExpanded;
                expander.Children.Add(expander.Content);
            }
        }
    }
}
