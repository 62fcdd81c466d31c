/*
 * Runs a six-box one-time-code entry page: each box takes one character, a filled box turns its
 * underline view red and moves focus forward, and a cleared box turns it black and moves focus
 * back. On the first text change the page reads the clipboard once and keeps the trimmed text if
 * it is longer than five characters and parses as an int. Typing that text's first character into
 * the first box fills all six boxes from it. Entry_TextChanged and SetTextClipBoard share
 * ClipBoardText and the isClipBoardText flag, which any edit that departs from the clipboard text
 * clears. Ok_Tapped gathers the six characters through CheckValidate and shows them in a popup
 * whose close command also leaves the page.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.RequestOTP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestOtpPage : ContentPage
    {
        /// <summary>
        /// isClipBoard becomes true once the clipboard read starts, so the clipboard is read on
        /// only the first text change for this page instance. isClipBoardText is true from the
        /// moment SetTextClipBoard fills the boxes until a box is emptied or gets a character that
        /// differs from the clipboard text.
        /// </summary>
        bool isClipBoard, isClipBoardText;
        /// <summary>
        /// Set only when the trimmed clipboard text is longer than five characters and parses as an
        /// int, so indexes 0 to 5 used below are in range; stays null otherwise.
        /// </summary>
        string ClipBoardText;
        public RequestOtpPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles TextChanged for all six entries and tells them apart by reference comparison
        /// with the named fields. It acts only when a box becomes empty or reaches its MaxLength.
        /// </summary>
        private async void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var code = sender as BeldaNex.BorderlessEntry;
            var oldText = e.OldTextValue;
            var newText = e.NewTextValue;
            if (!isClipBoard)
            {
                // The flag is set before the await, so text changes that arrive while the
                // clipboard read is pending do not start a second read.
                isClipBoard = true;
                if (Xamarin.Essentials.Clipboard.HasText)
                {
                    var Copy = await Xamarin.Essentials.Clipboard.GetTextAsync();
                    Copy = Copy.Trim();
                    int iTest;
                    // Example: "  482913 " trims to "482913", has length 6 and parses, so it is
                    // stored. "12345" is too short, and an 11-digit string fails int.TryParse
                    // because it exceeds the int range, so neither is stored.
                    var isTest = int.TryParse(Copy, out iTest);
                    if (Copy.Length > 5 & isTest)
                    {
                        ClipBoardText = Copy;
                    }
                }
            }

            if (code == beFirst)
            {
                // The first box has no box before it, so clearing it only leaves clipboard mode,
                // resets its underline and drops focus.
                if (string.IsNullOrEmpty(newText))
                {
                    isClipBoardText = false;
                    bvFirst.BackgroundColor = Color.Black;
                    code.Unfocus();
                }
                else
                {
                    if (newText.Length == code.MaxLength)
                    {
                        // In clipboard mode a character equal to the clipboard's first character
                        // (as written by SetTextClipBoard) causes no action. A different character
                        // ends clipboard mode and moves on without recolouring, because
                        // SetTextClipBoard already made every underline red.
                        if (isClipBoardText)
                        {
                            if (!code.Text.Equals(ClipBoardText.Substring(0, 1)))
                            {
                                isClipBoardText = false;
                                beSecond.Focus();
                            }
                        }
                        else
                        {
                            // Only the first box can start the clipboard fill, and only when a
                            // clipboard code was stored.
                            if (!string.IsNullOrEmpty(ClipBoardText))
                            {
                                // Example: with ClipBoardText "482913", typing "4" sets clipboard
                                // mode, unfocuses the box and fills the six boxes with 4, 8, 2, 9,
                                // 1 and 3. Typing "5" falls to the ordinary path below.
                                if (newText == ClipBoardText.Substring(0, 1))
                                {
                                    isClipBoardText = true;
                                    code.Unfocus();
                                    SetTextClipBoard();
                                }
                                else
                                {
                                    // Ordinary typing: mark this box filled and advance to the
                                    // next one.
                                    bvFirst.BackgroundColor = Color.Red;
                                    beSecond.Focus();
                                }
                            }
                            else
                            {
                                bvFirst.BackgroundColor = Color.Red;
                                beSecond.Focus();
                            }
                        }
                    }
                }
            }
            else if (code == beSecond)
            {
                // Clearing a box sends focus back to the previous box.
                if (string.IsNullOrEmpty(newText))
                {
                    isClipBoardText = false;
                    bvSecond.BackgroundColor = Color.Black;
                    beFirst.Focus();
                    // CursorPosition 1 puts the caret after the previous box's single character,
                    // so the next backspace deletes it.
                    beFirst.CursorPosition=1;
                }
                else
                {
                    if (newText.Length == code.MaxLength)
                    {
                        // Same clipboard-mode check as the first box, against the character at
                        // index 1.
                        if (isClipBoardText)
                        {
                            if (!code.Text.Equals(ClipBoardText.Substring(1, 1)))
                            {
                                isClipBoardText = false;
                                beThird.Focus();
                            }
                        }
                        else
                        {
                            // Outside clipboard mode, any full box is marked filled and focus
                            // advances, whether or not the clipboard holds a code.
                            bvSecond.BackgroundColor = Color.Red;
                            beThird.Focus();
                        }
                    }
                }
            }
            else if (code == beThird)
            {
                // Mirrors the second box one position later, comparing against index 2.
                if (string.IsNullOrEmpty(newText))
                {
                    isClipBoardText = false;
                    bvThird.BackgroundColor = Color.Black;
                    beSecond.Focus();
                    beSecond.CursorPosition=1;
                }
                else
                {
                    if (newText.Length == code.MaxLength)
                    {
                        if (isClipBoardText)
                        {
                            if (!code.Text.Equals(ClipBoardText.Substring(2, 1)))
                            {
                                isClipBoardText = false;
                                beFourth.Focus();
                            }
                        }
                        else
                        {
                            bvThird.BackgroundColor = Color.Red;
                            beFourth.Focus();
                        }
                    }
                }
            }
            else if (code == beFourth)
            {
                // Mirrors the second box, comparing against index 3.
                if (string.IsNullOrEmpty(newText))
                {
                    isClipBoardText = false;
                    bvFourth.BackgroundColor = Color.Black;
                    beThird.Focus();
                    beThird.CursorPosition=1;
                }
                else
                {
                    if (newText.Length == code.MaxLength)
                    {
                        if (isClipBoardText)
                        {
                            if (!code.Text.Equals(ClipBoardText.Substring(3, 1)))
                            {
                                isClipBoardText = false;
                                beFifth.Focus();
                            }
                        }
                        else
                        {
                            bvFourth.BackgroundColor = Color.Red;
                            beFifth.Focus();
                        }
                    }
                }
            }
            else if (code == beFifth)
            {
                // Mirrors the second box, comparing against index 4.
                if (string.IsNullOrEmpty(newText))
                {
                    isClipBoardText = false;
                    bvFifth.BackgroundColor = Color.Black;
                    beFourth.Focus();
                    beFourth.CursorPosition=1;
                }
                else
                {
                    if (newText.Length == code.MaxLength)
                    {
                        if (isClipBoardText)
                        {
                            if (!code.Text.Equals(ClipBoardText.Substring(4, 1)))
                            {
                                isClipBoardText = false;
                                beSixth.Focus();
                            }
                        }
                        else
                        {
                            bvFifth.BackgroundColor = Color.Red;
                            beSixth.Focus();
                        }
                    }
                }
            }
            else if (code == beSixth)
            {
                // The last box mirrors the others but drops focus instead of advancing, because no
                // box follows it.
                if (string.IsNullOrEmpty(newText))
                {
                    isClipBoardText = false;
                    bvSixth.BackgroundColor = Color.Black;
                    beFifth.Focus();
                    beFifth.CursorPosition=1;
                }
                else
                {
                    if (newText.Length == code.MaxLength)
                    {
                        if (isClipBoardText)
                        {
                            if (!code.Text.Equals(ClipBoardText.Substring(5, 1)))
                            {
                                isClipBoardText = false;
                                beSixth.Unfocus();
                            }
                        }
                        else
                        {
                            bvSixth.BackgroundColor = Color.Red;
                            beSixth.Unfocus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only shows an alert popup with a fixed message; no other action is taken on resend.
        /// </summary>
        async void Resend_Tapped(object sender, EventArgs e)
        {
            var popup = new GalteVio.Views.PopupView.CustomDisplayAlertPopup("Cảnh báo", "Resend SMS");
            await PopupNavigation.Instance.PushAsync(popup, true);
        }

        /// <summary>
        /// On success shows the collected code in a popup whose close command also leaves this
        /// page. Otherwise it shows an error alert.
        /// </summary>
        async void Ok_Tapped(object sender, EventArgs e)
        {
            var result = CheckValidate(out string code);
            if (result)
            {
                // st1 stacks three rows: a heading label, the row of code characters and a closing
                // label.
                StackLayout st1 = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Vertical
                };
                Label lbl1 = new Label()
                {
                    Text = "Bạn đã xác thực thành công với mã OTP:",
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center
                };
                st1.Children.Add(lbl1);

                // st2 lays out the six characters side by side, with a 1-unit-wide BoxView in the
                // LightRedColor resource after each character but the last.
                StackLayout st2 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center
                };
                // CheckValidate adds at least one character per box, so a successful code has at
                // least six characters and indexes 0 to 5 are in range. Only the first character
                // of each box's contribution appears here.
                Label lblCode = new Label()
                {
                    Text = code.Substring(0, 1),
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                BoxView bv = new BoxView()
                {
                    BackgroundColor = (Color)Application.Current.Resources["LightRedColor"],
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                st2.Children.Add(lblCode);
                st2.Children.Add(bv);

                lblCode = new Label()
                {
                    Text = code.Substring(1, 1),
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                bv = new BoxView()
                {
                    BackgroundColor = (Color)Application.Current.Resources["LightRedColor"],
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                st2.Children.Add(lblCode);
                st2.Children.Add(bv);

                lblCode = new Label()
                {
                    Text = code.Substring(2, 1),
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                bv = new BoxView()
                {
                    BackgroundColor = (Color)Application.Current.Resources["LightRedColor"],
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                st2.Children.Add(lblCode);
                st2.Children.Add(bv);

                lblCode = new Label()
                {
                    Text = code.Substring(3, 1),
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                bv = new BoxView()
                {
                    BackgroundColor = (Color)Application.Current.Resources["LightRedColor"],
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                st2.Children.Add(lblCode);
                st2.Children.Add(bv);

                lblCode = new Label()
                {
                    Text = code.Substring(4, 1),
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                bv = new BoxView()
                {
                    BackgroundColor = (Color)Application.Current.Resources["LightRedColor"],
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                st2.Children.Add(lblCode);
                st2.Children.Add(bv);

                lblCode = new Label()
                {
                    Text = code.Substring(5, 1),
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                bv = new BoxView()
                {
                    BackgroundColor = (Color)Application.Current.Resources["LightRedColor"],
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The sixth character is added without a separator after it.
                st2.Children.Add(lblCode);
                
                st1.Children.Add(st2);
                
                Label lblSMS = new Label()
                {
                    Text = "Chúng tôi sẽ liên hệ sau khi xác thực thông tin OTP",
                    TextColor = Color.Black,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center
                };
                st1.Children.Add(lblSMS);
                // The popup receives this command, so closing it runs closePopupAct, which removes
                // the popup and then this page.
                var closePop = new Command(closePopupAct);
                var popup = new GalteVio.Views.PopupView.CustomDisplayAlertPopup("Thông báo", st1, closePop);               
                await PopupNavigation.Instance.PushAsync(popup, true);
            }
            else
            {
                // Reached when some box has neither text nor a placeholder.
                var popup = new GalteVio.Views.PopupView.CustomDisplayAlertPopup("Cảnh báo", "Có lỗi xảy ra khi xác thực OTP");
                await PopupNavigation.Instance.PushAsync(popup, true);
            }
        }

        /// <summary>
        /// Removes the top popup only when the popup stack holds one, then pops the current page
        /// from the main page's navigation stack. Neither pop is awaited.
        /// </summary>
        void closePopupAct(object obj)
        {
            if (PopupNavigation.Instance.PopupStack?.Count > 0)
            {
                PopupNavigation.Instance.PopAsync(true);
            }
            App.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Builds the code by visiting the six boxes in order and appending each one's text, or its
        /// placeholder when the text is empty. It returns false with an empty code at the first box
        /// that has neither. Example: texts "1", "2", "", "4", "5", "6" with a third placeholder
        /// "0" give "120456".
        /// </summary>
        bool CheckValidate(out string code)
        {
            string _code = "";
            if (string.IsNullOrEmpty(beFirst.Text))
            {
                if (string.IsNullOrEmpty(beFirst.Placeholder))
                {
                    code = "";
                    return false;
                }
                else
                {
                    // A placeholder stands in for the missing character, so a box left empty still
                    // counts when its placeholder is set.
                    _code += beFirst.Placeholder;
                }
            }
            else
            {
                _code += beFirst.Text;
            }

            if (string.IsNullOrEmpty(beSecond.Text))
            {
                if (string.IsNullOrEmpty(beSecond.Placeholder))
                {
                    code = "";
                    return false;
                }
                else
                {
                    _code += beSecond.Placeholder;
                }
            }
            else
            {
                _code += beSecond.Text;
            }

            if (string.IsNullOrEmpty(beThird.Text))
            {
                if (string.IsNullOrEmpty(beThird.Placeholder))
                {
                    code = "";
                    return false;
                }
                else
                {
                    _code += beThird.Placeholder;
                }
            }
            else
            {
                _code += beThird.Text;
            }

            if (string.IsNullOrEmpty(beFourth.Text))
            {
                if (string.IsNullOrEmpty(beFourth.Placeholder))
                {
                    code = "";
                    return false;
                }
                else
                {
                    _code += beFourth.Placeholder;
                }
            }
            else
            {
                _code += beFourth.Text;
            }

            if (string.IsNullOrEmpty(beFifth.Text))
            {
                if (string.IsNullOrEmpty(beFifth.Placeholder))
                {
                    code = "";
                    return false;
                }
                else
                {
                    _code += beFifth.Placeholder;
                }
            }
            else
            {
                _code += beFifth.Text;
            }

            if (string.IsNullOrEmpty(beSixth.Text))
            {
                if (string.IsNullOrEmpty(beSixth.Placeholder))
                {
                    code = "";
                    return false;
                }
                else
                {
                    _code += beSixth.Placeholder;
                }
            }
            else
            {
                _code += beSixth.Text;
            }
            // The code is set only when all six boxes contributed. Every early return sets it to
            // the empty string.
            code = _code;
            return true;
        }

        /// <summary>
        /// Requires ClipBoardText to hold at least six characters and is called after
        /// isClipBoardText is set. The text assignments therefore raise TextChanged in clipboard
        /// mode, and because each new value matches the clipboard character the handler does not
        /// move focus. Underlines are coloured red before the text is written, since the
        /// clipboard-mode branch never recolours them.
        /// </summary>
        void SetTextClipBoard()
        {
            bvFirst.BackgroundColor = Color.Red;
            bvSecond.BackgroundColor = Color.Red;
            bvThird.BackgroundColor = Color.Red;
            bvFourth.BackgroundColor = Color.Red;
            bvFifth.BackgroundColor = Color.Red;
            bvSixth.BackgroundColor = Color.Red;
            beFirst.Text = ClipBoardText.Substring(0, 1);
            beSecond.Text = ClipBoardText.Substring(1, 1);
            beThird.Text = ClipBoardText.Substring(2, 1);
            beFourth.Text = ClipBoardText.Substring(3, 1);
            beFifth.Text = ClipBoardText.Substring(4, 1);
            beSixth.Text = ClipBoardText.Substring(5, 1);
        }
    }
}
