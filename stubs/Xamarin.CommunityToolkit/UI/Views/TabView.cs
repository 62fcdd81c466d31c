// Stand-in for Xamarin.CommunityToolkit: TabView, a strip of tab labels (one per TabViewItem, each
// with a TapGestureRecognizer) above the content of the selected item. A tap on a tab label selects
// that item (SelectedIndex) and runs the item's TapCommand. All items stay in the visual tree, so
// their bindings resolve; only the selected one is visible.
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement { Top }

    [ContentProperty("TabItems")]
    public class TabView : StackLayout
    {
        public static readonly BindableProperty TabStripPlacementProperty =
            BindableProperty.Create(nameof(TabStripPlacement), typeof(TabStripPlacement), typeof(TabView), TabStripPlacement.Top);
        public static readonly BindableProperty TabStripBackgroundColorProperty =
            BindableProperty.Create(nameof(TabStripBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (b, o, n) => ((TabView)b).strip.BackgroundColor = (Color)n);
        public static readonly BindableProperty TabContentHeightProperty =
            BindableProperty.Create(nameof(TabContentHeight), typeof(double), typeof(TabView), -1.0,
                propertyChanged: (b, o, n) => ((TabView)b).content.HeightRequest = (double)n);
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabView), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((TabView)b).ShowSelected());

        readonly StackLayout strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly Grid content = new Grid();

        public TabView()
        {
            Spacing = 0;
            Children.Add(strip);
            Children.Add(content);
            TabItems.CollectionChanged += (s, e) => Rebuild();
        }

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();
        public TabStripPlacement TabStripPlacement { get => (TabStripPlacement)GetValue(TabStripPlacementProperty); set => SetValue(TabStripPlacementProperty, value); }
        public Color TabStripBackgroundColor { get => (Color)GetValue(TabStripBackgroundColorProperty); set => SetValue(TabStripBackgroundColorProperty, value); }
        public double TabContentHeight { get => (double)GetValue(TabContentHeightProperty); set => SetValue(TabContentHeightProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        void Rebuild()
        {
            strip.Children.Clear();
            content.Children.Clear();
            foreach (var item in TabItems)
            {
                var label = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, Padding = 10 };
                label.SetBinding(Label.TextProperty, new Binding(nameof(TabViewItem.Text), source: item));
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Select(item);
                label.GestureRecognizers.Add(tap);
                strip.Children.Add(label);
                content.Children.Add(item);
                item.PropertyChanged -= OnItemPropertyChanged;
                item.PropertyChanged += OnItemPropertyChanged;
            }
            if (SelectedIndex < 0 && TabItems.Count > 0)
                SelectedIndex = 0;
            else
                ShowSelected();
        }

        void Select(TabViewItem item)
        {
            SelectedIndex = TabItems.IndexOf(item);
            if (item.TapCommand?.CanExecute(null) == true)
                item.TapCommand.Execute(null);
        }

        void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IsVisible))
                ShowSelected();
        }

        void ShowSelected()
        {
            for (var i = 0; i < TabItems.Count && i < strip.Children.Count; i++)
            {
                var item = TabItems[i];
                var selected = i == SelectedIndex;
                var label = (Label)strip.Children[i];
                label.FontAttributes = item.FontAttributes;
                label.FontSize = selected ? item.FontSizeSelected : item.FontSize;
                label.TextColor = selected ? item.TextColorSelected : item.TextColor;
                item.IsVisible = selected;
            }
        }
    }

    public class TabViewItem : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewItem));
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(TabViewItem), 14.0);
        public static readonly BindableProperty FontSizeSelectedProperty =
            BindableProperty.Create(nameof(FontSizeSelected), typeof(double), typeof(TabViewItem), 14.0);
        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(TabViewItem), FontAttributes.None);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewItem), Color.Default);
        public static readonly BindableProperty TextColorSelectedProperty =
            BindableProperty.Create(nameof(TextColorSelected), typeof(Color), typeof(TabViewItem), Color.Default);
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(TabViewItem));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public double FontSizeSelected { get => (double)GetValue(FontSizeSelectedProperty); set => SetValue(FontSizeSelectedProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color TextColorSelected { get => (Color)GetValue(TextColorSelectedProperty); set => SetValue(TextColorSelectedProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
    }
}
