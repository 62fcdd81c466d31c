/*
 * Code-behind for a page that shows document page images in a swipeable carousel, with a "Page X
 * of N" label and left/right arrow grids. The carousel is built once, the first time the binding
 * context changes, and its items and position are bound to the view model's
 * DocumentDetail.PageImages and GuestImagePosition. A position listener keeps the label and arrows
 * in step with the current item. OnAppearing sets the initial label and arrow state from the item
 * count, and the back-button behavior values are reapplied on every binding-context change.
 */
using GalteVio.Utilities.BackButtonBehavior;
using GalteVio.ViewModels.Journey;
using System;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace GalteVio.Views.Journey
{
    [Xamarin.Forms.Xaml.XamlFilePath("Views/Journey/JourneyWithoutScanPage.xaml")]
    public partial class JourneyWithoutScanPage : ContentPage
    {
        /// <summary>
        /// Stays null until the first OnBindingContextChanged builds the carousel; the null check
        /// there keeps later context changes from adding a second carousel.
        /// </summary>
        private CarouselViewEx carouselView = null;
        public JourneyWithoutScanPage()
        {
            InitializeComponent();

            // Clears any text the XAML gave this label, so it starts out empty.
            pageNumber.Text = null;
        }

        /// <summary>
        /// Builds an item template: a rounded, bordered frame around a fixed 170x220 image cropped
        /// to fill, whose source is the bound item itself.
        /// </summary>
        private DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Frame frame = new Frame
                {
                    CornerRadius = 10,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    BorderColor = Color.FromHex("#EAEAEA"),
                    Padding = 5
                };
                var image = new Image
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 220,
                    WidthRequest = 170
                };
                image.SetBinding(Image.SourceProperty, new Binding("."));
                // Each item's binding context is the image source, not the view model, so the tap
                // command is taken from the BindingContext of the element named PageView; the
                // tapped item is passed as the command parameter.
                image.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandProperty, new Binding("BindingContext.TapImageCommand", source: FindByName("PageView")));
                image.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandParameterProperty, new Binding("."));
                frame.Content = image;
                return frame;
            });
        }

        /// <summary>
        /// Same framed 170x220 layout as the image template, but the bound item becomes the source
        /// of a WebView.
        /// </summary>
        private DataTemplate CreateWebItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Frame frame = new Frame
                {
                    CornerRadius = 10,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    BorderColor = Color.FromHex("#EAEAEA"),
                    Padding = 5
                };
                var webView = new WebView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 220,
                    WidthRequest = 170
                };
                webView.SetBinding(WebView.SourceProperty, new Binding("."));
                frame.Content = webView;
                return frame;
            });
        }

        /// <summary>
        /// Sets the back-button behavior values each time, then builds the carousel only once, and
        /// finally passes on the visit id from the view model.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            BackButtonBehavior.SetPageNumber(BackButtonAction, "3");
            BackButtonBehavior.SetPageStatus(BackButtonAction, "K");
            BackButtonBehavior.SetNextPageStatus(BackButtonAction, "");
            BackButtonBehavior.SetStatus(BackButtonAction, "");
            if (carouselView == null)
            {
                // Built-in arrows are off and the indicator color is transparent, so the page's
                // own arrow grids and label show the position. Looping and transition animation
                // are off.
                carouselView = new CarouselViewEx
                {
                    AutomationId = "CarouselViewAutomation",
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    MaximumHeightRequest = 200,
                    MaximumWidthRequest = 350,
                    Arrows = false,
                    IndicatorViewColor = Color.Transparent,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        Frame frame = new Frame
                        {
                            CornerRadius = 10,
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Start,
                            HasShadow = false,
                            BorderColor = Color.FromHex("#EAEAEA"),
                            Padding = 5
                        };
                        // Unlike CreateImageItemTemplate, this image uses AspectFit, so the whole
                        // page stays visible instead of being cropped.
                        var Image = new Image
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Start,
                            HeightRequest = 220,
                            WidthRequest = 170,
                            Aspect = Aspect.AspectFit,
                        };
                        Image.SetBinding(Image.SourceProperty, new Binding("."));
                        Image.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandProperty, new Binding("BindingContext.TapImageCommand", source: FindByName("PageView")));
                        Image.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandParameterProperty, new Binding("."));
                        frame.Content = Image;
                        return frame;
                    }),
                    Loop = false,
                    AnimateTransition = false,
                };
                GestureRecognizer swipeLeft = new SwipeGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // A left swipe moves forward only while the carousel is enabled and is not
                        // on the last item. For example, with 3 items at Position 2, 2 < 2 fails
                        // and the position stays put.
                        if (carouselView.Position < (carouselView.ItemsSource.OfType<object>().Count() - 1) && carouselView.IsEnabled == true)
                        {
                            carouselView.Position += 1;
                        }
                    }),
                    Direction = SwipeDirection.Left
                };

                GestureRecognizer swipeRight = new SwipeGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // A right swipe moves back one item unless the carousel is already on the
                        // first one.
                        if (carouselView.Position > 0)
                        {
                            carouselView.Position -= 1;
                        }
                    }),
                    Direction = SwipeDirection.Right
                };
                carouselView.GestureRecognizers.Add(swipeLeft);
                carouselView.GestureRecognizers.Add(swipeRight);

                // Recomputes the label and arrow visibility whenever Position changes. The item
                // count is recounted on each call by enumerating ItemsSource.
                carouselView.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "Position")
                    {
                        // With a single item both arrows are hidden, and this branch leaves the
                        // label text unchanged.
                        if (carouselView.ItemsSource.OfType<object>().Count() == 1)
                        {
                            leftArrowGrid.IsVisible = false;
                            rightArrowGrid.IsVisible = false;
                        }
                        else if (carouselView.Position == 0)
                        {
                            // Position is zero-based, so the label adds 1: at Position 0 of 3
                            // items it reads "Page 1 of 3", and only the right arrow shows.
                            positionValue.Text = "Page " + (carouselView.Position + 1) + " of " + carouselView.ItemsSource.OfType<object>().Count();
                            leftArrowGrid.IsVisible = false;
                            rightArrowGrid.IsVisible = true;
                        }
                        else if (carouselView.Position == (carouselView.ItemsSource.OfType<object>().Count() - 1))
                        {
                            // On the last item, for example Position 2 of 3 ("Page 3 of 3"), only
                            // the left arrow shows.
                            positionValue.Text = "Page " + (carouselView.Position + 1) + " of " + carouselView.ItemsSource.OfType<object>().Count();
                            leftArrowGrid.IsVisible = true;
                            rightArrowGrid.IsVisible = false;
                        }
                        else
                        {
                            // Middle items show both arrows; for example Position 1 of 3 reads
                            // "Page 2 of 3".
                            positionValue.Text = "Page " + (carouselView.Position + 1) + " of " + carouselView.ItemsSource.OfType<object>().Count();
                            leftArrowGrid.IsVisible = true;
                            rightArrowGrid.IsVisible = true;
                        }
                    }
                };
                carouselStackLayout.Children.Add(carouselView);
                // The carousel has no binding context of its own here, so the paths resolve
                // against the page's view model once it is added to the layout.
                carouselView.SetBinding(CarouselViewEx.ItemsSourceProperty, new Binding("DocumentDetail.PageImages"));
                carouselView.SetBinding(CarouselViewEx.PositionProperty, "GuestImagePosition");
            }
           
            // Falls back to an empty visit id when the binding context is not the expected view
            // model type.
            String visitId = this.BindingContext is JourneyWithoutScanPageViewModel ? ((JourneyWithoutScanPageViewModel)this.BindingContext).VisitId : "";
            BackButtonBehavior.SetVisitorId(this.BackButtonAction, visitId);
        }

        protected override void OnAppearing()
        {
            // With ?. a null carousel gives a null count, and null compared with an int is false,
            // so no branch runs before the carousel exists. When there are no items, the label
            // says so, the view model's ResetHasPDFText is called, and both arrows are hidden.
            if (carouselView?.ItemsSource.OfType<object>().Count() == 0)
            {
                positionValue.Text = "No Image Found";
                ((JourneyWithoutScanPageViewModel)this.BindingContext).ResetHasPDFText();
                leftArrowGrid.IsVisible = false;
                rightArrowGrid.IsVisible = false;
            }
            else if (carouselView?.ItemsSource.OfType<object>().Count() == 1)
            {
                leftArrowGrid.IsVisible = false;
                rightArrowGrid.IsVisible = false;
                // Reads the position from the view model's GuestImagePosition, not from the
                // carousel, adding 1 for display; for example 0 becomes "Page 1 of 1".
                positionValue.Text = "Page " + (((JourneyWithoutScanPageViewModel)this.BindingContext).GuestImagePosition + 1)+ " of " + carouselView.ItemsSource.OfType<object>().Count();
            }
            else if (carouselView?.ItemsSource.OfType<object>().Count() > 1)
            {
                // With more than one item, only the label is set here. The arrows stay as they are
                // until the Position listener next updates them.
                positionValue.Text = "Page " + (((JourneyWithoutScanPageViewModel)this.BindingContext).GuestImagePosition + 1)+ " of " + carouselView.ItemsSource.OfType<object>().Count();
            }
            base.OnAppearing();
        }
    }
}
