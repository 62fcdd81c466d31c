/*
 * Builds the row template for a customer list: each row is a ViewCell whose StackLayout uses the
 * Community Toolkit StateLayout to switch between a plain label and a bold italic label, both
 * showing the item's "Ten" value. The item's "State" string picks which of the two is shown. Only
 * the folded view sends the tapped item to the page's TapTruePointCommand.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace GalteVio.Views.PopupView
{
    public partial class SelectCustomerPopup : PopupPage
    {
        private DataTemplate CreateCustomerItemTemplate()
        {
            // The factory runs for each cell created, so every row gets its own labels and layout.
            return new DataTemplate(() =>
            {
                var foldLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    TextColor = Color.FromRgb(34, 34, 34),
                    FontAttributes = FontAttributes.None,
                    Padding = new Thickness(15)
                };
                foldLabel.SetBinding(Label.TextProperty, "Ten");
                // The binding source is PageView, so the command is looked up on the page's
                // BindingContext rather than on the row item.
                foldLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.TapTruePointCommand", source: PageView));
                // "." passes the whole row item as the command parameter.
                foldLabel.SetBinding(TouchEffect.CommandParameterProperty, ".");

                var foldState = new StateView
                {
                    StateKey = LayoutState.Custom,
                    CustomStateKey = "FoldState",
                    Content = foldLabel
                };

                var expandedLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    TextColor = Color.FromRgb(34, 34, 34),
                    FontAttributes = FontAttributes.Italic | FontAttributes.Bold,
                    Padding = new Thickness(15)
                };
                expandedLabel.SetBinding(Label.TextProperty, "Ten");

                // No command is bound here, so tapping an expanded row triggers nothing from this
                // template.
                var expandedState = new StateView
                {
                    StateKey = LayoutState.Custom,
                    CustomStateKey = "ExpandedState",
                    BackgroundColor = Color.FromRgb(246, 246, 246),
                    Content = expandedLabel
                };

                var container = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Spacing = 0
                };
                // The Custom state makes CurrentCustomStateKey choose the view, so "State" must
                // equal "FoldState" or "ExpandedState" exactly.
                StateLayout.SetCurrentState(container, LayoutState.Custom);
                container.SetBinding(StateLayout.CurrentCustomStateKeyProperty, "State");
                StateLayout.GetStateViews(container).Add(foldState);
                StateLayout.GetStateViews(container).Add(expandedState);

                return new ViewCell { View = container };
            });
        }
    }
}
