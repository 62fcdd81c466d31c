using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    // Joins the decompiled journey card `ep` to the page: its page reference and its two nested
    // row templates, the material row (CreateMaterialItemTemplate) and the "- TenDonVi: GiaTri" row.
    public partial class ScanProductJourneyPage
    {
        private void LoadJourneyTemplate() => BindableLayout.SetItemTemplate(JourneyList, new DataTemplate(new ep { root = this }.LoadDataTemplate));

        private sealed partial class ep { internal ScanProductJourneyPage root; }

        private sealed class eq
        {
            internal ScanProductJourneyPage root;
            internal object LoadDataTemplate() => root.CreateMaterialItemTemplate().CreateContent();
        }

        private sealed class er
        {
            internal ScanProductJourneyPage root;
            internal object LoadDataTemplate()
            {
                var text = new FormattedString();
                text.Spans.Add(new Span { Text = "-\u00A0" });
                text.Spans.Add(new Span()); text.Spans[1].SetBinding(Span.TextProperty, "TenDonVi");
                text.Spans.Add(new Span { Text = ":\u00A0" });
                text.Spans.Add(new Span()); text.Spans[3].SetBinding(Span.TextProperty, "GiaTri");
                return new Label { Style = (Style)root.FindStaticResource("Content"), FormattedText = text };
            }
        }
    }
}
