/*
 * Builds, in code, the view tree for one collapsible journey card: a header with point names, a
 * title badge, a record date, organization and product, and an expandable body with ingredients,
 * additional info, phone, dates, a map link and a circulation note. Nearly every displayed value
 * is a binding path resolved against the card's own binding context. The two tap commands are
 * instead resolved against the binding context of PageView, and each receives the card's item as
 * its parameter. Small helpers create styled, bound and translated labels and separators, and turn
 * translation keys and icons into bindings and glyph strings. The casts on FindResource assume
 * that "LightRedColor" resolves to a Color and that "Title" and "Content" resolve to Styles.
 */
using BeldaNex;
using GalteVio.Common.Markups;
using GalteVio.Resources.Font;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace GalteVio.Views.Journey
{
    public partial class JourneyWithoutScanPage : ContentPage
    {
        /// <summary>
        /// Each call builds and returns a brand-new Frame with its own children, because a view can
        /// have only one parent. Bindings are attached before any context exists, so values appear
        /// only once the frame or an ancestor gets a binding context.
        /// </summary>
        private View CreateJourneyItemView()
        {
            var pointLabel = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.None,
                FontFamily = FamilyFont.RobotoRegular,
                FontSize = 16
            };
            // The first point name has no visibility binding, so it is always shown, unlike the
            // arrow and the second name.
            pointLabel.SetBinding(Label.TextProperty, "TenTruePoint");

            var pointArrowLabel = new Label
            {
                Text = FontIcon(FontAwesomeIcon.EnumIcon.ChevronRight),
                FontFamily = FamilyFont.SolidStyle,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 16
            };
            // The arrow and exportPointLabel below bind IsVisible to the same path, so they appear
            // or hide together and the row never shows an arrow pointing at nothing.
            pointArrowLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTenTenTruePointXuatKho");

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

            var pointStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 20
            };
            pointStack.Children.Add(pointLabel);
            pointStack.Children.Add(pointArrowLabel);
            pointStack.Children.Add(exportPointLabel);

            // Grid has no corner radius of its own, so rounding comes from RoundCornersEffect at
            // radius 10 below.
            var pointGrid = new Grid
            {
                Padding = new Thickness(15),
                BackgroundColor = (Color)FindResource("LightRedColor"),
                Margin = new Thickness(0, 0, 0, 5)
            };
            pointGrid.SetValue(RoundCornersEffect.CornerRadiusProperty, 10);
            pointGrid.Children.Add(pointStack);

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            // Text colour here and the frame's background at the next binding both come from the
            // item, so each card's badge can be coloured differently.
            titleLabel.SetBinding(Label.TextColorProperty, "TextColorTitle");

            var titleFrame = new Frame
            {
                Padding = new Thickness(15, 5),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 17,
                HasShadow = false,
                Content = titleLabel
            };
            titleFrame.SetBinding(VisualElement.BackgroundColorProperty, "BackgroudTitle");

            // The format "{0:dd/MM/yyyy}" renders a date as two-digit day, two-digit month and
            // four-digit year, separated by slashes.
            var recordDateLabel = CreateStyledLabel("Content");
            recordDateLabel.SetBinding(Label.TextProperty, "ThoiGianGhiDuLieu", stringFormat: "{0:dd/MM/yyyy}");
            // EndAndExpand pushes the date to the right edge of the summary stack.
            recordDateLabel.HorizontalOptions = LayoutOptions.EndAndExpand;

            var organizationStack = new StackLayout();
            organizationStack.Children.Add(CreateTranslatedLabel("Title", "PersonalOrganizationNameJourney"));
            organizationStack.Children.Add(CreateBoundLabel("Content", "TenDonVi"));
            organizationStack.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));

            var productStack = new StackLayout();
            productStack.Children.Add(CreateTranslatedLabel("Title", "ProductNameJourney"));
            productStack.Children.Add(CreateBoundLabel("Content", "TenSanPham"));
            productStack.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));

            var summaryStack = new StackLayout
            {
                Spacing = 20,
                Padding = new Thickness(10, 10, 10, 20)
            };
            summaryStack.Children.Add(titleFrame);
            summaryStack.Children.Add(recordDateLabel);
            summaryStack.Children.Add(organizationStack);
            summaryStack.Children.Add(productStack);

            // The header goes into the Expander's Header, so the point row and summary stay
            // visible even when the card is collapsed.
            var header = new StackLayout { Spacing = 10 };
            header.Children.Add(pointGrid);
            header.Children.Add(summaryStack);

            var ingredientItems = new StackLayout();
            // BindableLayout adds one child per element of the bound collection and builds each
            // child with the template assigned on the next line.
            ingredientItems.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachNguyenLieu");
            BindableLayout.SetItemTemplate(ingredientItems, CreateIngredientItemTemplate());

            var ingredientStack = new StackLayout();
            // The whole ingredient block, title and separator included, hides when HasNguyenLieu
            // is false.
            ingredientStack.SetBinding(VisualElement.IsVisibleProperty, "HasNguyenLieu");
            ingredientStack.Children.Add(CreateTranslatedLabel("Title", "IngredientsListJourney"));
            ingredientStack.Children.Add(ingredientItems);
            ingredientStack.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));

            var additionalInfoItems = new StackLayout();
            additionalInfoItems.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachThongTinBoSung");
            BindableLayout.SetItemTemplate(additionalInfoItems, CreateAdditionalInfoItemTemplate());

            var additionalInfoStack = new StackLayout();
            additionalInfoStack.SetBinding(VisualElement.IsVisibleProperty, "HasThongTinBoSung");
            additionalInfoStack.Children.Add(CreateTranslatedLabel("Title", "AdditionalInfoJourney"));
            // This block adds no separator, unlike the neighbouring sections.
            additionalInfoStack.Children.Add(additionalInfoItems);

            var phoneStack = new StackLayout();
            phoneStack.Children.Add(CreateTranslatedLabel("Title", "Phone"));
            phoneStack.Children.Add(CreateBoundLabel("Content", "SoDienThoai"));
            phoneStack.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));

            var insuranceDateLabel = CreateStyledLabel("Content");
            insuranceDateLabel.SetBinding(Label.TextProperty, "ThoiGianKichHoatBaoHiem", stringFormat: "{0:dd/MM/yyyy}");

            var insuranceStack = new StackLayout();
            insuranceStack.SetBinding(VisualElement.IsVisibleProperty, "IsBaoHiem");
            insuranceStack.Children.Add(CreateTranslatedLabel("Title", "ActivateInsuranceDateJourney"));
            insuranceStack.Children.Add(insuranceDateLabel);
            insuranceStack.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));

            // This binds the same path as recordDateLabel in the header. It needs a separate Label
            // because a view cannot sit in two parents.
            var recordingDateLabel = CreateStyledLabel("Content");
            recordingDateLabel.SetBinding(Label.TextProperty, "ThoiGianGhiDuLieu", stringFormat: "{0:dd/MM/yyyy}");

            var recordingStack = new StackLayout();
            recordingStack.SetBinding(VisualElement.IsVisibleProperty, "IsThoiGianNhap");
            recordingStack.Children.Add(CreateTranslatedLabel("Title", "RecordingDatetimeJourney"));
            recordingStack.Children.Add(recordingDateLabel);
            recordingStack.Children.Add(CreateSeparator(new Thickness(0, 5, 0, 0)));

            // Neither stack gets a row or column, so both sit in cell 0,0 and overlap. Their two
            // visibility flags decide which one shows, and if both are true they draw on top of
            // each other.
            var datesGrid = new Grid();
            datesGrid.Children.Add(insuranceStack);
            datesGrid.Children.Add(recordingStack);

            var viewMapSpan = new Span();
            // Only the text span is bound to a translation, so the icon span stays fixed across
            // languages.
            viewMapSpan.SetBinding(Span.TextProperty, Translate("ViewMapJourney"));

            var mapText = new FormattedString();
            mapText.Spans.Add(new Span
            {
                Text = FontIcon(FontAwesomeIcon.EnumIcon.Mapmarkeralt),
                FontFamily = FamilyFont.SolidStyle
            });
            // Two spaces separate the marker glyph from the translated text.
            mapText.Spans.Add(new Span { Text = "  " });
            mapText.Spans.Add(viewMapSpan);

            var mapLabel = CreateStyledLabel("Content");
            // The colour and layout values are set after the style, and local values take
            // precedence over style setters.
            mapLabel.TextColor = Color.FromHex("#2F80ED");
            mapLabel.HorizontalOptions = LayoutOptions.Start;
            // The source is PageView, so the command path is resolved on the page's binding
            // context instead of the card's. "." then passes the card's own item as the parameter.
            mapLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.GPSTappedCommand", source: PageView));
            mapLabel.SetBinding(TouchEffect.CommandParameterProperty, ".");
            mapLabel.Padding = new Thickness(5);
            mapLabel.Margin = new Thickness(0);
            // Setting FormattedText makes the spans supply the label's content, so Text is not
            // bound here.
            mapLabel.FormattedText = mapText;

            var coordinatesStack = new StackLayout();
            coordinatesStack.Children.Add(CreateTranslatedLabel("Title", "CoordinatesJourney"));
            coordinatesStack.Children.Add(mapLabel);
            coordinatesStack.Children.Add(CreateSeparator(new Thickness(0)));

            var circulationLabel = new Label { Padding = new Thickness(10) };
            circulationLabel.SetBinding(Label.TextProperty, "TextLuuThong");
            circulationLabel.SetBinding(Label.TextColorProperty, "ColorLuuThong");
            // The style is assigned after Padding, but Padding is a local value, so it still wins
            // over any padding the style sets.
            circulationLabel.Style = (Style)FindResource("Content");
            circulationLabel.FontAttributes = FontAttributes.Italic;
            circulationLabel.HorizontalTextAlignment = TextAlignment.Center;

            var details = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                Spacing = 20
            };
            details.Children.Add(ingredientStack);
            details.Children.Add(additionalInfoStack);
            details.Children.Add(phoneStack);
            details.Children.Add(datesGrid);
            details.Children.Add(coordinatesStack);
            details.Children.Add(circulationLabel);

            var expander = new Expander
            {
                IsEnabled = true,
                Header = header,
                Content = details
            };
            // The expanded state comes from the item's IsExpanded, so the item decides whether the
            // body is open.
            expander.SetBinding(Expander.IsExpandedProperty, "IsExpanded");

            // The arrow sits below the Expander, not inside its header, so the Expander itself
            // does not react to taps on it. Taps go to TapJourneyCommand instead.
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
            arrowLabel.SetBinding(Label.TextProperty, "ArrowIconText");
            arrowLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapJourneyCommand", source: PageView));
            arrowLabel.SetBinding(TouchEffect.CommandParameterProperty, ".");

            var layout = new StackLayout { Spacing = 0 };
            layout.Children.Add(expander);
            layout.Children.Add(arrowLabel);

            var frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10,
                Padding = new Thickness(0),
                Margin = new Thickness(15, 10, 15, 0),
                Content = layout
            };
            // HasShadow is false, so ShadowEffect supplies the shadow: a lighter colour on iOS and
            // a darker one elsewhere, offset 5 downward, with radius 8 on tablets and 5 otherwise.
            frame.SetValue(ShadowEffect.ColorProperty, Device.RuntimePlatform == Device.iOS ? Color.FromHex("#d6d6d6") : Color.FromHex("#737373"));
            frame.SetValue(ShadowEffect.OffsetYProperty, 5d);
            frame.SetValue(ShadowEffect.RadiusProperty, Device.Idiom == TargetIdiom.Tablet ? 8d : 5d);
            return frame;
        }

        /// <summary>
        /// Every label helper starts here, so styles are looked up by key at build time.
        /// </summary>
        private Label CreateStyledLabel(string styleKey)
        {
            return new Label { Style = (Style)FindResource(styleKey) };
        }

        /// <summary>
        /// The binding path is relative to whatever binding context the label later inherits.
        /// </summary>
        private Label CreateBoundLabel(string styleKey, string path)
        {
            var label = CreateStyledLabel(styleKey);
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Text comes from a translation binding rather than a model property.
        /// </summary>
        private Label CreateTranslatedLabel(string styleKey, string textKey)
        {
            var label = CreateStyledLabel(styleKey);
            label.SetBinding(Label.TextProperty, Translate(textKey));
            return label;
        }

        /// <summary>
        /// The 0.5 height draws a hairline, and End keeps it at the bottom of the stack it closes.
        /// </summary>
        private static BoxView CreateSeparator(Thickness margin)
        {
            return new BoxView
            {
                HeightRequest = 0.5,
                VerticalOptions = LayoutOptions.End,
                Color = Color.FromHex("#E4E4E4"),
                Margin = margin
            };
        }

        private static BindingBase Translate(string key)
        {
            // The markup extension is used outside XAML, so ProvideValue gets a null service
            // provider and its result is used directly as a binding.
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static string FontIcon(FontAwesomeIcon.EnumIcon icon)
        {
            // The cast to IMarkupExtension<string> selects the string-typed ProvideValue, so the
            // glyph comes back as a string with no further cast.
            return ((IMarkupExtension<string>)new PlatformAwesomeFontIconMarkup { Icon = icon, Text = "{0}" }).ProvideValue(null);
        }
    }
}
