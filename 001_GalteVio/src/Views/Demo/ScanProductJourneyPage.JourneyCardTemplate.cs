/*
 * Builds, in code, the visual tree for one step card of a product-journey list. LoadDataTemplate
 * assembles a collapsible Expander: its header holds a step marker, an expand toggle, a title
 * badge and three bound fields, and its body holds more fields plus a tappable map link. Colours
 * and styles come from FindResource, and the map command's source comes from FindByName; both walk
 * parentValues before any fallback. The card's data fields are bound by path to its
 * BindingContext, while the toggle labels bind to the nearest Expander ancestor's IsExpanded.
 */
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using EnumIcon = BeldaNex.FontAwesomeIcon.EnumIcon;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace GalteVio.Views.Demo
{
    public partial class ScanProductJourneyPage : ContentPage
    {
        private sealed partial class JourneyCardTemplate
        {
            private static readonly Color SeparatorColor = new Color(0.8941176533699036, 0.8941176533699036, 0.8941176533699036, 1d);
            private static readonly Color LinkColor = new Color(0.18431372940540314, 0.501960813999176, 0.929411768913269, 1d);

            /// <summary>
            /// Returns a new root StackLayout on each call, so every card gets its own controls and
            /// triggers rather than shared instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new StackLayout
                {
                    Padding = new Thickness(15, 10, 15, 20),
                    Spacing = 20
                };
                // Gives the card root a fresh name scope of its own, separate from the scope of
                // any element that contains it.
                NameScope.SetNameScope(root, new NameScope());

                var stepIcon = new Label
                {
                    Text = Icon(EnumIcon.Circle),
                    TextColor = (Color)FindResource("ThemeMainColor"),
                    FontSize = 25,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = FamilyFont.LightStyle
                };

                var stepNumber = new Label
                {
                    Text = "1",
                    TextColor = (Color)FindResource("ThemeMainColor"),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 14
                };

                // The circle glyph and the number share the grid's single cell, so the number is
                // drawn centred on top of the circle; the number is fixed at "1" and is not bound.
                var stepGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                stepGrid.Children.Add(stepIcon);
                stepGrid.Children.Add(stepNumber);

                var expandLabel = new Label
                {
                    Text = "Xem đầy đủ",
                    TextColor = (Color)FindResource("ThemeMainColor"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                // Fires while the nearest Expander ancestor reports IsExpanded matching "True" and
                // swaps in the collapse text; when the condition stops holding, the setter is
                // undone and the original text returns.
                var expandTextTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = CreateIsExpandedBinding(),
                    Value = "True"
                };
                expandTextTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Rút gọn" });
                expandLabel.Triggers.Add(expandTextTrigger);

                var expandIcon = new Label
                {
                    Text = Icon(EnumIcon.PlusCircle),
                    TextColor = (Color)FindResource("ThemeMainColor"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = FamilyFont.LightStyle,
                    FontSize = 25,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                // Uses a separate trigger instance built the same way as the text trigger, but
                // swaps the plus-circle glyph for a minus-circle glyph.
                var expandIconTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = CreateIsExpandedBinding(),
                    Value = "True"
                };
                expandIconTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Icon(EnumIcon.MinusCircle) });
                expandIcon.Triggers.Add(expandIconTrigger);

                var stepRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    Spacing = 10
                };
                stepRow.Children.Add(stepGrid);
                stepRow.Children.Add(expandLabel);
                stepRow.Children.Add(expandIcon);

                var titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 18
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                // Title text, title colour and the badge background are all read from the item, so
                // each step can colour its own badge; the badge background path is spelled
                // BackgroudTitle.
                titleLabel.SetBinding(Label.TextColorProperty, "TextColorTitle");

                var titleFrame = new Frame
                {
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    CornerRadius = 17,
                    HasShadow = false,
                    WidthRequest = 170,
                    HeightRequest = 35,
                    Content = titleLabel
                };
                titleFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroudTitle");

                var header = new StackLayout { Spacing = 20 };
                header.Children.Add(stepRow);
                header.Children.Add(titleFrame);
                header.Children.Add(CreateField("Tên cá nhân / Đơn vị", CreateBoundContentLabel("TenDonVi"), new Thickness(0, 5, 0, 0)));
                header.Children.Add(CreateField("Tên sản phẩm (Nguyên liệu)", CreateBoundContentLabel("TenSanPham"), new Thickness(0, 5, 0, 0)));
                header.Children.Add(CreateField("Địa chỉ", CreateBoundContentLabel("DiaChi"), new Thickness(0, 5, 0, 0)));

                // Only the header is visible while the card is collapsed; the content StackLayout
                // below is shown when the Expander opens.
                var expander = new Expander();
                expander.Header = header;

                // The activity field shows fixed text rather than a bound value.
                var fieldOfActivity = CreateContentLabel();
                fieldOfActivity.Text = "Nguyên liệu";

                var mapLabel = CreateContentLabel();
                mapLabel.TextColor = LinkColor;
                mapLabel.HorizontalOptions = LayoutOptions.Start;
                // The command is bound with the page-level element found as "PageView" as its
                // source, so it comes from that element's BindingContext, while the "." parameter
                // passes the card's own item; if no name scope yields that name, FindByName
                // returns null.
                mapLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.GPSTappedCommand", source: FindByName("PageView")));
                mapLabel.SetBinding(TouchEffect.CommandParameterProperty, ".");
                mapLabel.Padding = new Thickness(5);
                mapLabel.Margin = new Thickness(0);
                // The first span uses the solid icon font for the map-marker glyph, and the second
                // span stays in the label's styled font.
                var mapText = new FormattedString();
                mapText.Spans.Add(new Span { Text = Icon(EnumIcon.Mapmarkeralt), FontFamily = FamilyFont.SolidStyle });
                mapText.Spans.Add(new Span { Text = "  Xem bản đồ" });
                mapLabel.FormattedText = mapText;

                var content = new StackLayout
                {
                    Padding = new Thickness(0, 20, 0, 0),
                    Spacing = 20
                };
                content.Children.Add(CreateField("Số điện thoại", CreateBoundContentLabel("SoDienThoai"), new Thickness(0, 5, 0, 0)));
                content.Children.Add(CreateField("Lĩnh vực hoạt động", fieldOfActivity, new Thickness(0, 5, 0, 0)));
                // Formats the bound value as two-digit day, two-digit month and four-digit year,
                // separated by slashes.
                content.Children.Add(CreateField("Thời gian ghi dữ liệu", CreateBoundContentLabel("ThoiGianGhiDuLieu", "{0:dd/MM/yyyy}"), new Thickness(0, 5, 0, 0)));
                // The coordinates field is last and gets a zero separator margin, while every
                // other field uses a 5-unit top margin.
                content.Children.Add(CreateField("Tọa độ", mapLabel, new Thickness(0)));

                expander.Content = content;
                root.Children.Add(expander);

                var moreIcon = new Label
                {
                    Text = Icon(EnumIcon.ChevronDoubleDown),
                    FontFamily = FamilyFont.SolidStyle,
                    Margin = new Thickness(0, 10, 0, 5),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = (Color)FindResource("LightRedColor"),
                    FontSize = 18
                };
                root.Children.Add(moreIcon);

                return root;
            }

            /// <summary>
            /// Stacks a styled title, the given value view and a thin separator line, in that
            /// order; the caller chooses the separator's margin.
            /// </summary>
            private StackLayout CreateField(string title, View value, Thickness separatorMargin)
            {
                var field = new StackLayout();
                field.Children.Add(new Label { Style = (Style)FindResource("Title"), Text = title });
                field.Children.Add(value);
                field.Children.Add(new BoxView
                {
                    HeightRequest = 0.5,
                    VerticalOptions = LayoutOptions.End,
                    Color = SeparatorColor,
                    Margin = separatorMargin
                });
                return field;
            }

            /// <summary>
            /// Looks up the "Content" style on each call through FindResource, so a nearer element
            /// resource overrides the application-wide one.
            /// </summary>
            private Label CreateContentLabel()
            {
                return new Label { Style = (Style)FindResource("Content") };
            }

            /// <summary>
            /// With no stringFormat the raw bound value is shown; with one, the binding applies it
            /// as a composite format to the value.
            /// </summary>
            private Label CreateBoundContentLabel(string path, string stringFormat = null)
            {
                var label = CreateContentLabel();
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                return label;
            }

            /// <summary>
            /// Each call creates a new Binding that finds the closest Expander above the target at
            /// runtime; for the header labels this is the card's own Expander.
            /// </summary>
            private static Binding CreateIsExpandedBinding()
            {
                return new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander)));
            }

            /// <summary>
            /// Calls the markup extension directly in code with a null service provider and the
            /// "{0}" format, returning the glyph text for the given icon.
            /// </summary>
            private static string Icon(EnumIcon icon)
            {
                IMarkupExtension<string> markup = new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" };
                return markup.ProvideValue(null);
            }

            /// <summary>
            /// Searches parentValues in order and returns the first VisualElement resource with the
            /// key, so closer entries shadow later ones. Only if none has it does the application
            /// dictionary answer, through an indexer that throws for a missing key.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object resource))
                        return resource;
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Checks the name scope of each BindableObject in parentValues in order and returns
            /// the first match. It skips entries with no scope and returns null when nothing
            /// matches.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (object value in parentValues)
                {
                    INameScope scope = value is BindableObject bindable ? NameScope.GetNameScope(bindable) : null;
                    object found = scope?.FindByName(name);
                    if (found != null)
                        return found;
                }
                return null;
            }
        }
    }
}
