/*
 * Builds a DataTemplate whose label shows each bound item as a dash, its TenDonVi text, a colon
 * and its GiaTri text, such as "- kg: 5". The label also takes a "Content" style when one is
 * found.
 */
using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    public partial class JourneyWithoutScanPage : ContentPage
    {
        private DataTemplate CreateUnitValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var formattedText = new FormattedString();

                // The non-breaking space keeps the dash and the unit from wrapping onto separate
                // lines.
                formattedText.Spans.Add(new Span { Text = "-\u00A0" });

                var unitSpan = new Span();
                unitSpan.SetBinding(Span.TextProperty, "TenDonVi");
                formattedText.Spans.Add(unitSpan);

                formattedText.Spans.Add(new Span { Text = ":\u00A0" });

                var valueSpan = new Span();
                valueSpan.SetBinding(Span.TextProperty, "GiaTri");
                formattedText.Spans.Add(valueSpan);

                var label = new Label();

                object style;
                // Page resources are checked first, so a page-level "Content" style wins over the
                // application's; if neither has one, the label keeps its default look.
                if (Resources.TryGetValue("Content", out style)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("Content", out style)))
                {
                    label.Style = (Style)style;
                }

                label.FormattedText = formattedText;
                return label;
            });
        }
    }
}
