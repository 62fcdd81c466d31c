/*
 * Builds, in code, the visual tree for one journey item. An Expander's always-visible header holds
 * a step badge, a toggle text and icon, a bound stage-title chip and three bound info rows; its
 * collapsible content holds four more rows, one of them a map link. A double-chevron sits below
 * the Expander. The helpers produce titled rows with a separator, labels bound to item properties,
 * triggers that swap text while the enclosing Expander is open, icon strings, and resources looked
 * up on the page before the application. Every binding path except the map command resolves
 * against the item set as BindingContext.
 */
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace GalteVio.Views.Demo
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        /// <summary>
        /// One shared light grey for the hairline separator under every info row, so all rows
        /// match.
        /// </summary>
        private static readonly Color SeparatorColor = Color.FromRgb(228, 228, 228);

        /// <summary>
        /// Each call returns a new tree, so nothing is shared between items; the bound properties
        /// take their values from whatever BindingContext the root stack receives or inherits.
        /// </summary>
        private View LoadJourneyItemTemplate()
        {
            // The circle icon and the number label below both go into a grid with no row or column
            // definitions, so they share its single cell and overlap.
            var stepIconLabel = new Label
            {
                Text = GetIconText(BeldaNex.FontAwesomeIcon.EnumIcon.Circle),
                TextColor = (Color)FindResource("ThemeMainColor"),
                FontSize = 25d,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = FamilyFont.LightStyle
            };

            var stepNumberLabel = new Label
            {
                Text = "2",
                TextColor = (Color)FindResource("ThemeMainColor"),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14d
            };

            var stepGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // The order of adding matters: the number is added last, so it is drawn on top of the
            // circle, and its white background covers the icon's centre.
            stepGrid.Children.Add(stepIconLabel);
            stepGrid.Children.Add(stepNumberLabel);

            var toggleTextLabel = new Label
            {
                Text = "Xem đầy đủ",
                TextColor = (Color)FindResource("ThemeMainColor"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14d,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            // While the ancestor Expander is expanded, this label shows the trigger's text; when
            // it collapses, the setter is undone and the initial text returns.
            toggleTextLabel.Triggers.Add(CreateExpandedTrigger("Rút gọn"));

            var toggleIconLabel = new Label
            {
                Text = GetIconText(BeldaNex.FontAwesomeIcon.EnumIcon.PlusCircle),
                TextColor = (Color)FindResource("ThemeMainColor"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = FamilyFont.LightStyle,
                FontSize = 25d,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            // The same trigger mechanism swaps the plus-circle glyph for a minus-circle glyph
            // while the item is expanded.
            toggleIconLabel.Triggers.Add(CreateExpandedTrigger(GetIconText(BeldaNex.FontAwesomeIcon.EnumIcon.MinusCircle)));

            var headerRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                Spacing = 10d,
                Children = { stepGrid, toggleTextLabel, toggleIconLabel }
            };

            var stageTitleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18d
            };
            // Both paths must match the item's property names exactly; a wrong path does not
            // throw, it just leaves the label with its default text and colour.
            stageTitleLabel.SetBinding(Label.TextProperty, "Title");
            stageTitleLabel.SetBinding(Label.TextColorProperty, "TextColorTitle");

            var stageTitleFrame = new Frame
            {
                Padding = new Thickness(5d),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 17f,
                HasShadow = false,
                WidthRequest = 170d,
                HeightRequest = 35d
            };
            // The path "BackgroudTitle" is used as spelled, so the item's property must carry that
            // same name for the chip to get its colour.
            stageTitleFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroudTitle");
            stageTitleFrame.Content = stageTitleLabel;

            // Everything in the header stays visible when the Expander is collapsed: the toggle
            // row, the title chip and the first three info rows.
            var headerStack = new StackLayout
            {
                Spacing = 20d,
                Children =
                {
                    headerRow,
                    stageTitleFrame,
                    CreateInfoRow("Tên cá nhân / Đơn vị", CreateBoundContentLabel("TenDonVi", null), new Thickness(0d, 5d, 0d, 0d)),
                    CreateInfoRow("Tên sản phẩm (Nguyên liệu)", CreateBoundContentLabel("TenSanPham", null), new Thickness(0d, 5d, 0d, 0d)),
                    CreateInfoRow("Địa chỉ", CreateBoundContentLabel("DiaChi", null), new Thickness(0d, 5d, 0d, 0d))
                }
            };

            var fieldLabel = new Label
            {
                Style = (Style)FindResource("Content"),
                Text = "Nguyên liệu"
            };

            var mapLabel = new Label
            {
                Style = (Style)FindResource("Content"),
                TextColor = Color.FromRgb(47, 128, 237),
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(5d),
                Margin = new Thickness(0d),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = GetIconText(BeldaNex.FontAwesomeIcon.EnumIcon.Mapmarkeralt),
                            FontFamily = FamilyFont.SolidStyle
                        },
                        new Span { Text = "  Xem bản đồ" }
                    }
                }
            };
            // The command is read from the BindingContext of the element named "PageView", not
            // from the item, while the parameter path "." passes the item itself, so the
            // page-level command knows which row was tapped.
            mapLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.GPSTappedCommand", source: FindByName("PageView")));
            mapLabel.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

            var contentStack = new StackLayout
            {
                Padding = new Thickness(0d, 20d, 0d, 0d),
                Spacing = 20d,
                Children =
                {
                    CreateInfoRow("Số điện thoại", CreateBoundContentLabel("SoDienThoai", null), new Thickness(0d, 5d, 0d, 0d)),
                    CreateInfoRow("Lĩnh vực hoạt động", fieldLabel, new Thickness(0d, 5d, 0d, 0d)),
                    CreateInfoRow("Thời gian ghi dữ liệu", CreateBoundContentLabel("ThoiGianGhiDuLieu", "{0:dd/MM/yyyy}"), new Thickness(0d, 5d, 0d, 0d)),
                    CreateInfoRow("Tọa độ", mapLabel, new Thickness(0d))
                }
            };

            // Tapping the header toggles IsExpanded, which shows or hides contentStack and drives
            // both text triggers.
            var expander = new Expander
            {
                Header = headerStack,
                Content = contentStack
            };

            // The chevron sits outside the Expander, so it stays visible whether the item is
            // collapsed or expanded.
            var nextStepLabel = new Label
            {
                Text = GetIconText(BeldaNex.FontAwesomeIcon.EnumIcon.ChevronDoubleDown),
                FontFamily = FamilyFont.SolidStyle,
                Margin = new Thickness(0d, 10d, 0d, 5d),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = (Color)FindResource("LightRedColor"),
                FontSize = 18d
            };

            return new StackLayout
            {
                Padding = new Thickness(15d, 10d, 15d, 20d),
                Spacing = 20d,
                Children = { expander, nextStepLabel }
            };
        }

        /// <summary>
        /// Stacks the title, the content and a separator vertically; the separator margin lets
        /// callers set the gap above the line, and it is zero for the last row.
        /// </summary>
        private StackLayout CreateInfoRow(string title, View content, Thickness separatorMargin)
        {
            var titleLabel = new Label
            {
                Style = (Style)FindResource("Title"),
                Text = title
            };

            // A 0.5 height request draws a hairline instead of a full-unit rule.
            var separator = new BoxView
            {
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                Color = SeparatorColor,
                Margin = separatorMargin
            };

            return new StackLayout
            {
                Children = { titleLabel, content, separator }
            };
        }

        /// <summary>
        /// A null stringFormat leaves the bound value unformatted, while a format such as the date
        /// pattern is applied by the binding.
        /// </summary>
        private Label CreateBoundContentLabel(string path, string stringFormat)
        {
            var label = new Label
            {
                Style = (Style)FindResource("Content")
            };
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            return label;
        }

        private static DataTrigger CreateExpandedTrigger(string expandedText)
        {
            // FindAncestor walks up the visual tree to the nearest Expander, so the binding has no
            // source until the label is placed under one; before that, the trigger never fires.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True"
            };
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = expandedText });
            return trigger;
        }

        /// <summary>
        /// Uses the markup extension directly from code by calling ProvideValue with no service
        /// provider; the returned string is used as label or span text together with the FamilyFont
        /// styles.
        /// </summary>
        private static string GetIconText(BeldaNex.FontAwesomeIcon.EnumIcon icon)
        {
            var markup = new PlatformAwesomeFontIconMarkup
            {
                Icon = icon,
                Text = "{0}"
            };
            // The explicit interface cast selects the string-typed ProvideValue, so the result
            // needs no further cast.
            return ((IMarkupExtension<string>)markup).ProvideValue(null);
        }

        /// <summary>
        /// The page's own dictionary is checked first, so a page-level entry overrides an
        /// application entry with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Callers cast the result straight to Color or Style, so a resource of another type
            // throws InvalidCastException at the call site.
            return Application.Current.Resources[key];
        }
    }
}
