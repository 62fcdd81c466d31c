/*
 * Builds a list-row layout in code and fills the page's element fields from its XAML at runtime.
 * __InitComponentRuntime loads the XAML and then looks up each named element by name, so it must
 * run before any of those fields is read. CreateBoxItemTemplate returns a DataTemplate whose
 * factory makes a fresh three-column grid for each row, binding a number, a stick ID that animates
 * when it changes, and a colored status.
 */
using System;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Behaviors;
using GalteVio.Resources.Font;

namespace GalteVio.Views.ProductTracking.ComboPacking {
    public partial class BoxPack_Content : ContentPage {

        private void __InitComponentRuntime() {
            // FindByName only finds elements once the XAML tree has been loaded, so every lookup
            // below must come after this call.
            this.LoadFromXaml(typeof(BoxPack_Content));
            PageView = this.FindByName<ContentPage>("PageView");
            gridNavBar = this.FindByName<Grid>("gridNavBar");
            statusBarRow = this.FindByName<RowDefinition>("statusBarRow");
            navBarRow = this.FindByName<RowDefinition>("navBarRow");
            btnNavBarBack = this.FindByName<Xamarin.Forms.Button>("btnNavBarBack");
            lblNavTitle = this.FindByName<Xamarin.Forms.Label>("lblNavTitle");
            qrScanner = this.FindByName<ZXingScannerView>("qrScanner");
        }

        private DataTemplate CreateBoxItemTemplate() {
            // The factory runs once per created row, so each row gets its own grid, labels,
            // handler and animation instance.
            return new DataTemplate(() => {
                var grid = new Grid {
                    Padding = new Thickness(10, 5, 10, 5),
                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = 1 }
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = 40 },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var noSpan = new Span();
                noSpan.SetBinding(Span.TextProperty, "NoID");
                // The bound NoID is followed by a literal period, so a NoID of 3 shows as "3.",
                // right-aligned in the 40-unit column.
                var noLabel = new Label {
                    TextColor = Color.Red,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    FormattedText = new FormattedString {
                        Spans = { noSpan, new Span { Text = "." } }
                    }
                };
                grid.Children.Add(noLabel, 0, 0);

                // The page's own resources are checked first, then the application's; the cast
                // below needs the found value to be a Color.
                object textColor;
                if (!Resources.TryGetValue("TextColor", out textColor))
                    textColor = Application.Current.Resources["TextColor"];
                var stickLabel = new Label {
                    TextColor = (Color)textColor,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                stickLabel.SetBinding(Label.TextProperty, "StickID");
                // The scale animation replays only when the label's Text changes, such as on
                // every StickID rebind.
                var stickAnimation = new ScaleAnimation {
                    Scale = 2,
                    Easing = Easing.SinInOut,
                    Duration = 300
                };
                stickLabel.PropertyChanged += async (sender, e) => {
                    // Only Text changes start the animation, so other label property changes do
                    // not.
                    if (e.PropertyName == Label.TextProperty.PropertyName)
                        await stickAnimation.Animate(stickLabel);
                };
                grid.Children.Add(stickLabel, 1, 0);

                var statusLabel = new Label {
                    FontFamily = FamilyFont.LightStyle,
                    FontSize = 18,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                statusLabel.SetBinding(Label.TextProperty, "Status");
                // Both text and color come from the item, so each row can color its status
                // differently.
                statusLabel.SetBinding(Label.TextColorProperty, "Colorstatus");
                grid.Children.Add(statusLabel, 2, 0);

                var separator = new BoxView {
                    HeightRequest = 0.5,
                    Color = Color.FromHex("#EAEAEA")
                };
                // Spans columns 0 up to 3 (all three) in row 1, the 1-unit row, so the half-unit
                // line runs under the whole row.
                grid.Children.Add(separator, 0, 3, 1, 2);

                return grid;
            });
        }
    }
}
