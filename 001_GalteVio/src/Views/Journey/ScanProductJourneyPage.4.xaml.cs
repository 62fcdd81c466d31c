/*
 * Builds the scan-product journey page: the constructor loads the XAML layout and binds it to a
 * ScanProductJourneyViewModel made from the page's Navigation and the journey data. A private
 * helper makes an item template showing each item as "- TenDonVi: GiaTri".
 */
using GalteVio.Common.Extensions;
using GalteVio.Common.Utils;
using GalteVio.Models;
using GalteVio.Resources;
using GalteVio.Services;
using GalteVio.Themes;
using GalteVio.ViewModels.Journey;
using System;
using System.Diagnostics;
using Xamarin.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Journey/ScanProductJourneyPage.xaml")]
    public partial class ScanProductJourneyPage : ContentPage
    {
        public ScanProductJourneyPage(JNDonViQuanLyKhoJourney data)
        {
            try
            {
                Debug.WriteLine("Create a new ScanProductJourneyPage with JNDonViQuanLyKhoJourney data");
                InitializeComponent();
                // If InitializeComponent or this constructor throws, the error is only written to
                // debug output and the page has no binding context.
                BindingContext = new ScanProductJourneyViewModel(Navigation, data);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        private DataTemplate CreateDonViItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label();

                object style;
                // Page resources win over application resources; with neither holding "Content",
                // the label keeps its default style.
                if ((Resources != null && Resources.TryGetValue("Content", out style))
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("Content", out style)))
                {
                    label.Style = style as Style;
                }

                var formattedText = new FormattedString();
                // Non-breaking spaces keep the dash and colon attached to the bound text when the
                // label wraps.
                formattedText.Spans.Add(new Span { Text = "-\u00A0" });

                var tenDonViSpan = new Span();
                tenDonViSpan.SetBinding(Span.TextProperty, new Binding("TenDonVi"));
                formattedText.Spans.Add(tenDonViSpan);

                formattedText.Spans.Add(new Span { Text = ":\u00A0" });

                var giaTriSpan = new Span();
                giaTriSpan.SetBinding(Span.TextProperty, new Binding("GiaTri"));
                formattedText.Spans.Add(giaTriSpan);

                label.FormattedText = formattedText;
                return label;
            });
        }
    }
}
