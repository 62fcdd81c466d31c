/*
 * Builds a page whose binding context is a JourneyWithoutScanViewModel, created before the XAML is
 * loaded, and that ignores the hardware back button. Its private factories build data templates in
 * code. Each looks up its label styles by key through FindStyle: first in the page's resources,
 * then in the application's. The templates bind to item properties by name, so each item needs
 * properties with those names.
 */
using GalteVio.ViewModels;
using GalteVio.ViewModels.Journey;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Journey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JourneyWithoutScanPage : ContentPage
    {
        public JourneyWithoutScanPage()
        {
            InitializeBinding();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so it does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #region Binding Initialize

        public JourneyWithoutScanViewModel viewModel;

        private void InitializeBinding()
        {
            // The page's Navigation is handed to the view model when the view model is created.
            viewModel = new JourneyWithoutScanViewModel()
            {
                Navigation = this.Navigation
            };

            // The binding context is set before InitializeComponent, so bindings declared in the
            // XAML resolve against this view model as soon as they are created.
            BindingContext = viewModel;
            InitializeComponent();
        }

        #endregion

        #region Data Templates

        private Style FindStyle(string key)
        {
            object value;
            // Page resources are searched first, so a page-level key overrides an
            // application-level key of the same name. A resource that is not a Style comes back as
            // null.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }

        private DataTemplate CreateUnitValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var formattedText = new FormattedString();

                // With TenDonVi "A" and GiaTri "3", the label reads "- A: 3". The non-breaking
                // spaces keep each separator on the same line as the text that follows it.
                formattedText.Spans.Add(new Span { Text = "-\u00A0" });

                var unitSpan = new Span();
                unitSpan.SetBinding(Span.TextProperty, "TenDonVi");
                formattedText.Spans.Add(unitSpan);

                formattedText.Spans.Add(new Span { Text = ":\u00A0" });

                var valueSpan = new Span();
                valueSpan.SetBinding(Span.TextProperty, "GiaTri");
                formattedText.Spans.Add(valueSpan);

                var label = new Label
                {
                    Style = FindStyle("Content"),
                    FormattedText = formattedText
                };
                return label;
            });
        }

        private DataTemplate CreateTitleValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var titleLabel = new Label { Style = FindStyle("Title") };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                layout.Children.Add(titleLabel);

                var valueLabel = new Label { Style = FindStyle("Content") };
                valueLabel.SetBinding(Label.TextProperty, "Value");
                layout.Children.Add(valueLabel);

                return layout;
            });
        }

        private DataTemplate CreateUrlPathListTemplate()
        {
            return new DataTemplate(() =>
            {
                var scrollView = new ScrollView
                {
                    Orientation = ScrollOrientation.Horizontal,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Never
                };

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 15d
                };
                // Each item's URLPath collection feeds a horizontal bindable layout, and
                // CreateUrlPathItemView builds one child view per entry.
                layout.SetBinding(BindableLayout.ItemsSourceProperty, "URLPath");
                BindableLayout.SetItemTemplate(layout, new DataTemplate(CreateUrlPathItemView));

                scrollView.Content = layout;
                return scrollView;
            });
        }

        #endregion
    }
}
