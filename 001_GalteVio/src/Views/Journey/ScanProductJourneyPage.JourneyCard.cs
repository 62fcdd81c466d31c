/*
 * Builds, in code, the visual tree for one journey card: a white rounded Frame holding an
 * Expander, then a tappable arrow. The Expander header shows the point names, a title badge, the
 * record date, the organization and the product. Its collapsible body shows ingredients,
 * additional information, phone, dates, a map link and a circulation note. Values come from
 * bindings on the card's binding context, except the map link and arrow commands, which bind to
 * the BindingContext of the element named PageView. Styles and colors are looked up in root's
 * resources, then the application's, and each call builds a new tree.
 */
#pragma warning disable RCS1213, IDE1006, RECS0091

namespace GalteVio.Views.Journey
{
    using BeldaNex;
    using GalteVio.Common.Markups;
    using GalteVio.Resources.Font;
    using Xamarin.CommunityToolkit.Effects;
    using Xamarin.CommunityToolkit.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using ToolkitExpander = Xamarin.CommunityToolkit.UI.Views.Expander;

    public partial class ScanProductJourneyPage : ContentPage
    {
        private sealed partial class JourneyCardTemplate
        {
            /// <summary>
            /// Returning object matches the Func&lt;object&gt; shape that DataTemplate's
            /// constructor takes, the same way the eq and er LoadDataTemplate methods are handed to
            /// DataTemplate below; the result is the Frame built here.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The Frame's own shadow is off because the shadow comes from the ShadowEffect
                // attached properties set below; zero padding lets the red point grid reach the
                // card edges, and the top-only margin spaces stacked cards.
                var card = new Frame
                {
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(0),
                    Margin = new Thickness(15, 10, 15, 0),
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.White
                };
                // The shadow color is chosen per platform; on any platform other than iOS and
                // Android no color is set, so the effect keeps its default color there.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    card.SetValue(ShadowEffect.ColorProperty, Color.FromHex("#d6d6d6"));
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    card.SetValue(ShadowEffect.ColorProperty, Color.FromHex("#737373"));
                }
                // The vertical offset is set on every platform and idiom, unlike the color and
                // radius.
                card.SetValue(ShadowEffect.OffsetYProperty, 5d);
                // The blur radius is 5 on phones and 8 on tablets; other idioms, such as desktop,
                // get no radius value at all.
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    card.SetValue(ShadowEffect.RadiusProperty, 5d);
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    card.SetValue(ShadowEffect.RadiusProperty, 8d);
                }
                // The card corner radius equals the 10 passed to RoundCornersEffect on the point
                // grid, so the red header's corners line up with the card's.
                card.CornerRadius = 10f;

                // Zero spacing keeps the arrow label directly under the expander with no gap.
                var body = new StackLayout { Spacing = 0 };

                var expander = new ToolkitExpander { IsEnabled = true };
                // The expanded state is read from the item's IsExpanded property rather than held
                // only in the view, so the item decides whether its details are open.
                expander.SetBinding(ToolkitExpander.IsExpandedProperty, "IsExpanded");

                // Header
                var header = new StackLayout { Spacing = 10 };

                // The cast to Color throws if the resource found under this key is not a Color.
                var pointGrid = new Grid
                {
                    Padding = new Thickness(15),
                    BackgroundColor = (Color)FindResource("LightRedColor"),
                    Margin = new Thickness(0, 0, 0, 5)
                };
                pointGrid.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);

                var pointRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 20
                };

                var pointLabel = new Label
                {
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.None,
                    FontFamily = FamilyFont.RobotoRegular,
                    FontSize = 16
                };
                // The first point name is always shown; the arrow and the second name after it
                // depend on a separate flag.
                pointLabel.SetBinding(Label.TextProperty, "TenTruePoint");
                pointRow.Children.Add(pointLabel);

                var pointArrowLabel = new Label
                {
                    Text = IconText(global::BeldaNex.FontAwesomeIcon.EnumIcon.ChevronRight),
                    FontFamily = FamilyFont.SolidStyle,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    FontSize = 16
                };
                // The arrow and the export point label bind visibility to the same property, so
                // they appear and disappear together; when hidden, only the first name stays
                // centered in the row.
                pointArrowLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTenTenTruePointXuatKho");
                pointRow.Children.Add(pointArrowLabel);

                var exportPointLabel = new Label
                {
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.None,
                    FontFamily = FamilyFont.RobotoRegular,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 16
                };
                exportPointLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTenTenTruePointXuatKho");
                exportPointLabel.SetBinding(Label.TextProperty, "TenTruePointXuatKho");
                pointRow.Children.Add(exportPointLabel);

                pointGrid.Children.Add(pointRow);
                header.Children.Add(pointGrid);

                var summary = new StackLayout
                {
                    Spacing = 20,
                    Padding = new Thickness(10, 10, 10, 20)
                };

                var titleFrame = new Frame
                {
                    Padding = new Thickness(15, 5),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    CornerRadius = 17f,
                    HasShadow = false
                };
                // Badge background and text color are both bound per item, so each card's title
                // can be colored differently.
                titleFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroudTitle");

                var titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                titleLabel.SetBinding(Label.TextColorProperty, "TextColorTitle");
                titleFrame.Content = titleLabel;
                summary.Children.Add(titleFrame);

                var recordDateLabel = new Label
                {
                    Style = (Style)FindResource("Content"),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The record date is shown as two-digit day, two-digit month and four-digit year
                // separated by slashes, with no time part.
                recordDateLabel.SetBinding(Label.TextProperty, new Binding("ThoiGianGhiDuLieu", stringFormat: "{0:dd/MM/yyyy}"));
                summary.Children.Add(recordDateLabel);

                var organizationSection = new StackLayout();
                var organizationTitle = new Label { Style = (Style)FindResource("Title") };
                // Translate yields a binding rather than a string, so localized captions are
                // applied with SetBinding instead of assigning Text.
                organizationTitle.SetBinding(Label.TextProperty, Translate("PersonalOrganizationNameJourney"));
                organizationSection.Children.Add(organizationTitle);
                var organizationContent = new Label { Style = (Style)FindResource("Content") };
                organizationContent.SetBinding(Label.TextProperty, "TenDonVi");
                organizationSection.Children.Add(organizationContent);
                // Each section ends with a hairline separator placed 5 units below its content.
                organizationSection.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));
                summary.Children.Add(organizationSection);

                var productSection = new StackLayout();
                var productTitle = new Label { Style = (Style)FindResource("Title") };
                productTitle.SetBinding(Label.TextProperty, Translate("ProductNameJourney"));
                productSection.Children.Add(productTitle);
                var productContent = new Label { Style = (Style)FindResource("Content") };
                productContent.SetBinding(Label.TextProperty, "TenSanPham");
                productSection.Children.Add(productContent);
                productSection.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));
                summary.Children.Add(productSection);

                header.Children.Add(summary);
                expander.Header = header;

                // Content
                var details = new StackLayout
                {
                    Padding = new Thickness(10, 5, 10, 0),
                    Spacing = 20
                };

                var ingredientsSection = new StackLayout();
                // The whole ingredients block, title included, is hidden when HasNguyenLieu is
                // false, not just the list.
                ingredientsSection.SetBinding(VisualElement.IsVisibleProperty, "HasNguyenLieu");
                var ingredientsTitle = new Label { Style = (Style)FindResource("Title") };
                ingredientsTitle.SetBinding(Label.TextProperty, Translate("IngredientsListJourney"));
                ingredientsSection.Children.Add(ingredientsTitle);
                var ingredientsList = new StackLayout();
                ingredientsList.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachNguyenLieu");
                // Each card creates its own eq instance and passes it the same root this template
                // holds.
                var ingredientsTemplate = new eq { root = root };
                // Wrapping the instance method in a DataTemplate lets BindableLayout call it to
                // build one child view for each entry of DanhSachNguyenLieu.
                BindableLayout.SetItemTemplate(ingredientsList, new DataTemplate(ingredientsTemplate.LoadDataTemplate));
                ingredientsSection.Children.Add(ingredientsList);
                ingredientsSection.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));
                details.Children.Add(ingredientsSection);

                var additionalSection = new StackLayout();
                // Like ingredients, the additional information block is hidden as a whole when
                // HasThongTinBoSung is false.
                additionalSection.SetBinding(VisualElement.IsVisibleProperty, "HasThongTinBoSung");
                var additionalTitle = new Label { Style = (Style)FindResource("Title") };
                additionalTitle.SetBinding(Label.TextProperty, Translate("AdditionalInfoJourney"));
                additionalSection.Children.Add(additionalTitle);
                var additionalList = new StackLayout();
                additionalList.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachThongTinBoSung");
                // A separate er instance per card, given the same root, supplies the item views
                // for DanhSachThongTinBoSung.
                var additionalTemplate = new er { root = root };
                BindableLayout.SetItemTemplate(additionalList, new DataTemplate(additionalTemplate.LoadDataTemplate));
                additionalSection.Children.Add(additionalList);
                details.Children.Add(additionalSection);

                var phoneSection = new StackLayout();
                var phoneTitle = new Label { Style = (Style)FindResource("Title") };
                phoneTitle.SetBinding(Label.TextProperty, Translate("Phone"));
                phoneSection.Children.Add(phoneTitle);
                var phoneContent = new Label { Style = (Style)FindResource("Content") };
                phoneContent.SetBinding(Label.TextProperty, "SoDienThoai");
                phoneSection.Children.Add(phoneContent);
                phoneSection.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));
                details.Children.Add(phoneSection);

                // The grid has no row or column definitions, so both date sections below go into
                // the same cell and overlap; which one shows depends on IsBaoHiem and
                // IsThoiGianNhap.
                var dateGrid = new Grid();

                var insuranceSection = new StackLayout();
                insuranceSection.SetBinding(VisualElement.IsVisibleProperty, "IsBaoHiem");
                var insuranceTitle = new Label { Style = (Style)FindResource("Title") };
                insuranceTitle.SetBinding(Label.TextProperty, Translate("ActivateInsuranceDateJourney"));
                insuranceSection.Children.Add(insuranceTitle);
                var insuranceContent = new Label { Style = (Style)FindResource("Content") };
                insuranceContent.SetBinding(Label.TextProperty, new Binding("ThoiGianKichHoatBaoHiem", stringFormat: "{0:dd/MM/yyyy}"));
                insuranceSection.Children.Add(insuranceContent);
                insuranceSection.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));
                dateGrid.Children.Add(insuranceSection);

                var recordingSection = new StackLayout();
                recordingSection.SetBinding(VisualElement.IsVisibleProperty, "IsThoiGianNhap");
                var recordingTitle = new Label { Style = (Style)FindResource("Title") };
                recordingTitle.SetBinding(Label.TextProperty, Translate("RecordingDatetimeJourney"));
                recordingSection.Children.Add(recordingTitle);
                var recordingContent = new Label { Style = (Style)FindResource("Content") };
                // This binds the same ThoiGianGhiDuLieu value and format as the date in the
                // header.
                recordingContent.SetBinding(Label.TextProperty, new Binding("ThoiGianGhiDuLieu", stringFormat: "{0:dd/MM/yyyy}"));
                recordingSection.Children.Add(recordingContent);
                recordingSection.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));
                dateGrid.Children.Add(recordingSection);

                details.Children.Add(dateGrid);

                // PageView is looked up by name in root's name scope once per card build, and is
                // used only as the source for the two command bindings below.
                var pageView = root.FindByName<object>("PageView");

                var coordinatesSection = new StackLayout();
                var coordinatesTitle = new Label { Style = (Style)FindResource("Title") };
                coordinatesTitle.SetBinding(Label.TextProperty, Translate("CoordinatesJourney"));
                coordinatesSection.Children.Add(coordinatesTitle);

                var mapLabel = new Label
                {
                    Style = (Style)FindResource("Content"),
                    TextColor = new Color(0.184313729405403, 0.501960813999176, 0.929411768913269, 1),
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(5),
                    Margin = new Thickness(0)
                };
                // The command comes from PageView's BindingContext rather than from the card's
                // item, so taps reach the page-level command. The "." binding passes the card's
                // own item as the parameter.
                mapLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.GPSTappedCommand", source: pageView));
                mapLabel.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                var mapText = new FormattedString();
                mapText.Spans.Add(new Span
                {
                    Text = IconText(global::BeldaNex.FontAwesomeIcon.EnumIcon.Mapmarkeralt),
                    FontFamily = FamilyFont.SolidStyle
                });
                // Two spaces separate the map marker glyph from the localized caption inside the
                // same label.
                mapText.Spans.Add(new Span { Text = "  " });
                var viewMapSpan = new Span();
                // A Span also accepts a binding, so the caption stays localized like the label
                // captions.
                viewMapSpan.SetBinding(Span.TextProperty, Translate("ViewMapJourney"));
                mapText.Spans.Add(viewMapSpan);
                mapLabel.FormattedText = mapText;
                coordinatesSection.Children.Add(mapLabel);
                // Unlike the other separators, this one has no top margin.
                coordinatesSection.Children.Add(CreateSeparator(new Thickness(0)));
                details.Children.Add(coordinatesSection);

                var circulationLabel = new Label
                {
                    Padding = new Thickness(10),
                    Style = (Style)FindResource("Content"),
                    FontAttributes = FontAttributes.Italic,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Both the note's text and its color come from the item, so its color can differ
                // from card to card.
                circulationLabel.SetBinding(Label.TextProperty, "TextLuuThong");
                circulationLabel.SetBinding(Label.TextColorProperty, "ColorLuuThong");
                details.Children.Add(circulationLabel);

                expander.Content = details;
                body.Children.Add(expander);

                var arrowLabel = new Label
                {
                    FontFamily = FamilyFont.SolidStyle,
                    Padding = new Thickness(0, 15),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)FindResource("LightRedColor"),
                    FontSize = 18
                };
                // The arrow glyph text is bound per item and drawn with the SolidStyle icon font,
                // so the bound string must be a glyph of that font.
                arrowLabel.SetBinding(Label.TextProperty, "ArrowIconText");
                // The arrow uses the same PageView command pattern as the map link, passing the
                // card's item to TapJourneyCommand.
                arrowLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapJourneyCommand", source: pageView));
                arrowLabel.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                body.Children.Add(arrowLabel);

                card.Content = body;
                return card;
            }

            /// <summary>
            /// Resolution goes in two steps: root's own resource dictionary first, then the
            /// application-wide dictionary. Parent elements between them are not searched.
            /// </summary>
            private object FindResource(string key)
            {
                // When root.Resources is null the lookup goes straight to the application
                // dictionary instead of failing.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                // The application ResourceDictionary indexer throws KeyNotFoundException when the
                // key exists in neither dictionary.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// The TranslateExtension is run outside XAML with a null service provider, so this
            /// depends on that extension's ProvideValue not needing the provider.
            /// </summary>
            private static BindingBase Translate(string key)
            {
                var extension = new TranslateExtension { Text = key };
                // The cast to IMarkupExtension<BindingBase> picks the typed ProvideValue, so
                // callers get a BindingBase to pass to SetBinding.
                return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
            }

            private static string IconText(global::BeldaNex.FontAwesomeIcon.EnumIcon icon)
            {
                // The markup is given the icon and "{0}" as its Text and run with a null service
                // provider; callers use the returned string with the SolidStyle font family.
                var markup = new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" };
                return ((IMarkupExtension<string>)markup).ProvideValue(null);
            }

            /// <summary>
            /// A new BoxView is returned on every call because a view can have only one parent, so
            /// one separator cannot be shared between sections.
            /// </summary>
            private static BoxView CreateSeparator(Thickness margin)
            {
                // A half-unit height draws a hairline, and End vertical alignment keeps it at the
                // bottom of whatever space the section gives it.
                return new BoxView
                {
                    HeightRequest = 0.5,
                    VerticalOptions = LayoutOptions.End,
                    Color = new Color(0.894117653369903, 0.894117653369903, 0.894117653369903, 1),
                    Margin = margin
                };
            }
        }
    }
}
