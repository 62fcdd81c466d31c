/*
 * Builds, in code, one row of the customer list in this popup: a StackLayout whose shown content
 * is picked by a custom state key bound to the row item's State property. In the folded state only
 * the name label is shown, and its touch command is bound to the page's TapCustomerCommand with
 * the row item as parameter. In the expanded state a four-row grid on a light background lists the
 * item's details. CreateDetailLabel builds each grid row from a fixed caption and a bound value.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.PopupView;

[XamlFilePath("Views/PopupView/SelectCustomerPopup.xaml")]
public partial class SelectCustomerPopup : PopupPage
{
    /// <summary>
    /// Shared text colour for the folded name label and every detail label.
    /// </summary>
    private static readonly Color TextDarkColor = Color.FromRgb(0x22, 0x22, 0x22);

    private View CreateCustomerItem()
    {
        var root = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 0
        };
        // The layout must be in the Custom state so it chooses among its StateViews by
        // CurrentCustomStateKey; a State of "FoldState" or "ExpandedState" selects the matching
        // view below.
        StateLayout.SetCurrentState(root, LayoutState.Custom);
        root.SetBinding(StateLayout.CurrentCustomStateKeyProperty, "State");

        var nameLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 14,
            TextColor = TextDarkColor,
            FontAttributes = FontAttributes.None,
            Padding = new Thickness(15)
        };
        nameLabel.SetBinding(Label.TextProperty, "HoTen");
        // The row's binding context is the customer item, so the source is set to PageView to read
        // the command from the page's binding context instead.
        nameLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapCustomerCommand", source: PageView));
        // The path "." passes the whole bound item as the command parameter.
        nameLabel.SetBinding(TouchEffect.CommandParameterProperty, ".");

        var foldState = new StateView
        {
            StateKey = LayoutState.Custom,
            CustomStateKey = "FoldState",
            Content = nameLabel
        };
        StateLayout.GetStateViews(root).Add(foldState);

        var detailGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            RowSpacing = 0,
            Margin = new Thickness(15, 10, 15, 10)
        };
        detailGrid.Children.Add(CreateDetailLabel(0, "Họ tên: ", "HoTen", FontAttributes.Bold));
        detailGrid.Children.Add(CreateDetailLabel(1, "SDT: ", "SoDienThoai", FontAttributes.Italic));
        detailGrid.Children.Add(CreateDetailLabel(2, "Địa chỉ: ", "DiaChi", FontAttributes.Italic));
        detailGrid.Children.Add(CreateDetailLabel(3, "Email: ", "Email", FontAttributes.Italic));

        var expandedState = new StateView
        {
            StateKey = LayoutState.Custom,
            CustomStateKey = "ExpandedState",
            BackgroundColor = Color.FromRgb(0xF6, 0xF6, 0xF6),
            Content = detailGrid
        };
        StateLayout.GetStateViews(root).Add(expandedState);

        return root;
    }

    /// <summary>
    /// Puts a 10pt caption and a value span bound to path into one label placed at row; row must be
    /// 0–3 to fit the grid's four rows, e.g. row 3 with "Email: " and "Email".
    /// </summary>
    private static Label CreateDetailLabel(int row, string caption, string path, FontAttributes valueAttributes)
    {
        var captionSpan = new Span
        {
            Text = caption,
            FontAttributes = FontAttributes.None,
            FontSize = 10
        };

        var valueSpan = new Span { FontAttributes = valueAttributes };
        // The value span binds against the label's binding context, which is the row's customer
        // item.
        valueSpan.SetBinding(Span.TextProperty, path);

        var formatted = new FormattedString();
        formatted.Spans.Add(captionSpan);
        formatted.Spans.Add(valueSpan);

        var label = new Label
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 14,
            TextColor = TextDarkColor,
            FormattedText = formatted
        };
        Grid.SetRow(label, row);
        return label;
    }
}
