using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    // Joins the journey card template JourneyCardTemplate to the page: its page reference and its two nested
    // row templates, the material row (CreateMaterialItemTemplate) and the "- TenDonVi: GiaTri" row;
    // and the extra-info rows, by Type: text and link (CreateDetailTemplate), images, videos.
    public partial class ScanProductJourneyPage
    {
        private void LoadJourneyTemplate()
        {
            BindableLayout.SetItemTemplate(JourneyList, new DataTemplate(new JourneyCardTemplate { root = this }.LoadDataTemplate));
            var images = new DataTemplate(() =>
            {
                var list = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 15 };
                list.SetBinding(BindableLayout.ItemsSourceProperty, "URLPath");
                BindableLayout.SetItemTemplate(list, CreatePageImageTemplate());
                return new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = list };
            });
            BindableLayout.SetItemTemplateSelector(ExtraInfoList, new ItemDataTemlateSelectorProductInfo
            {
                TextTemplateItem = CreateDetailTemplate(), ImageCollectionTemplateItem = images, VideoTemplateItem = CreateUrlPathViewTemplate(), LinkTemplateItem = CreateDetailTemplate()
            });
        }

        private sealed partial class JourneyCardTemplate { internal ScanProductJourneyPage root; }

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
