/*
 * Builds, in code, the visual row for one additional value in the material popup: a four-column
 * grid holding the value's name, an editable value, a tappable unit and a remove icon. Text and
 * keyboard bind to the row item's own properties. The unit and remove taps bind to commands on the
 * binding context of the element named PageView, and pass the row item itself as the command
 * parameter. Colours and that element are looked up through the parents in parentValues, and
 * colours fall back to application resources.
 */
namespace GalteVio.Views.PopupView
{
    using System.Collections.Generic;
    using BeldaNex;
    using GalteVio.Common.Markups;
    using GalteVio.Resources.Font;
    using Rg.Plugins.Popup.Pages;
    using Xamarin.CommunityToolkit.Effects;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    public partial class SelectProductMaterialPopup : PopupPage
    {
        private sealed partial class AdditionalValueRow
        {
            internal object LoadDataTemplate()
            {
                // Only column 1 is Star, so the value entry takes all the width left after the
                // name, unit and icon columns size to their content.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                // ThemeTextColor is resolved once, when the row is built; FindResource throws if
                // no parent and no application dictionary holds the key, so building the row fails
                // instead of using a default colour.
                var nameLabel = new Label
                {
                    TextColor = (Color)FindResource("ThemeTextColor"),
                    FontFamily = FamilyFont.RobotoRegular,
                    FontSize = 15,
                    Margin = new Thickness(0, 0, 5, 0),
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "NameProductAddition");
                grid.Children.Add(nameLabel);

                var valueEntry = new BorderlessEntry
                {
                    BorderCornerRadiusAndroid = 5,
                    TextColor = (Color)FindResource("ThemeTextColor"),
                    Placeholder = "giá trị",
                    FontFamily = FamilyFont.RobotoRegular,
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetColumn(valueEntry, 1);
                // Border width, colour and iOS corner radius are set through their bindable
                // properties after construction, while the Android radius is set in the
                // initializer.
                valueEntry.SetValue(BorderlessEntry.BorderWidthProperty, 1);
                valueEntry.SetValue(BorderlessEntry.BorderColorProperty, Color.Gray);
                valueEntry.SetValue(BorderlessEntry.BorderCornerRadiusIOSProperty, 10);
                // Entry.Text binds two-way by default, so typing writes back into the row item's
                // Value.
                valueEntry.SetBinding(Entry.TextProperty, "Value");
                // The keyboard comes from the item, so each row can have its own input type.
                valueEntry.SetBinding(InputView.KeyboardProperty, "Keyboard");
                grid.Children.Add(valueEntry);

                var unitLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)FindResource("ThemeTextColor"),
                    FontFamily = FamilyFont.RobotoRegular,
                    FontSize = 15,
                    Padding = new Thickness(0, 0, 0, 0)
                };
                Grid.SetColumn(unitLabel, 2);
                unitLabel.SetBinding(Label.TextProperty, "NameProductUnit");
                // The command lives on the page's binding context, not on the row item, so the
                // binding source is the element found by name and the path reaches through its
                // BindingContext; the "." parameter hands the tapped row's item to the command.
                unitLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.LoadUnitsForSelectCommand", source: FindByName("PageView")));
                unitLabel.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                // The label is the frame's content; only the frame is added to the grid's
                // children.
                var unitFrame = new Frame
                {
                    Padding = new Thickness(10, 0, 10, 0),
                    CornerRadius = 5f,
                    BorderColor = Color.Gray,
                    HasShadow = false,
                    Content = unitLabel
                };
                Grid.SetColumn(unitFrame, 2);
                grid.Children.Add(unitFrame);

                var removeIcon = new PlatformAwesomeFontIconMarkup
                {
                    Icon = FontAwesomeIcon.EnumIcon.MinusCircle,
                    Text = "{0}"
                };
                // The markup extension is invoked directly with no service provider, and its
                // string result becomes the label text.
                var removeLabel = new Label
                {
                    Text = ((IMarkupExtension<string>)removeIcon).ProvideValue(null),
                    FontFamily = FamilyFont.SolidStyle,
                    FontSize = 18,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(10, 0, 25, 0)
                };
                Grid.SetColumn(removeLabel, 3);
                // Uses the same page-command pattern as the unit label, so the remove command
                // receives the row item to delete.
                removeLabel.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.RemoveAdditionalCommand", source: FindByName("PageView")));
                removeLabel.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));
                grid.Children.Add(removeLabel);

                return grid;
            }

            /// <summary>
            /// Checks each parent in turn: a VisualElement's own Resources, or the parent itself
            /// when it is a ResourceDictionary. It then checks Application.Current.Resources. The
            /// first match wins.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    object value;
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out value))
                        return value;
                    if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                        return value;
                }

                object applicationValue;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out applicationValue))
                    return applicationValue;

                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }

            /// <summary>
            /// Returns the first non-null match from the name scope of any bindable parent; parents
            /// without a scope are skipped. If nothing matches it returns null, and the command
            /// bindings above then get a null source.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }

                return null;
            }
        }
    }
}
