using GalteVio.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalteVio.Common.Utils
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The DescriptionAttribute text of an enum member (see EnumList.GetEnumDescription).
        /// </summary>
        public static string GetDescription(this Enum value) => EnumList.GetEnumDescription(value);

        /// <summary>
        /// Pushes the popup unless it is already on the popup stack, so one page is never shown twice.
        /// </summary>
        public static async Task PushOneRgPopup(this PopupPage page, bool animate = true)
        {
            if (!PopupNavigation.Instance.PopupStack.Contains(page))
                await PopupNavigation.Instance.PushAsync(page, animate);
        }

        /// <summary>
        /// Removes the popup when it is on the popup stack; otherwise does nothing.
        /// </summary>
        public static async Task RemoveRgPopup(this PopupPage page, bool animate = true)
        {
            if (PopupNavigation.Instance.PopupStack.Contains(page))
                await PopupNavigation.Instance.RemovePageAsync(page, animate);
        }

        public static async Task CloseAllRgPopup()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAllAsync(false);
        }

        /// <summary>
        /// One-button alert; onAccept runs after it is closed. Must be called on the main thread.
        /// </summary>
        public static async Task AlertMessage(this Page page, string title, string message, string accept, Action onAccept = null)
        {
            await page.DisplayAlert(title, message, accept);
            onAccept?.Invoke();
        }

        /// <summary>
        /// Two-button alert: onAccept runs when accept is chosen, onCancel when cancel is.
        /// </summary>
        public static async Task AlertMessage(this Page page, string title, string message, string accept, string cancel, Action onAccept, Action onCancel = null)
        {
            if (await page.DisplayAlert(title, message, accept, cancel))
                onAccept?.Invoke();
            else
                onCancel?.Invoke();
        }

        /// <summary>
        /// The tag ids the server rejected: the comma-separated items inside the last [...] of its
        /// message, trimmed, e.g. "Tem không hợp lệ: [04A1B2C3, QRTD-7]". Empty when there are none.
        /// </summary>
        public static List<string> GetListOfTagRFID(this string serverMessage)
        {
            int end = serverMessage?.LastIndexOf(']') ?? -1;
            int start = end > 0 ? serverMessage.LastIndexOf('[', end - 1) : -1;
            if (start < 0)
                return new List<string>();
            return serverMessage.Substring(start + 1, end - start - 1).Split(',')
                .Select(m => m.Trim()).Where(m => m.Length > 0).ToList();
        }

        /// <summary>
        /// "#AARRGGBB"; components below 0 (Color.Default) count as 0, so an unset colour gives
        /// "#00000000".
        /// </summary>
        public static string GetHexString(this Color color)
        {
            int c(double v) => (int)Math.Round(Math.Max(0, Math.Min(1, v)) * 255);
            return $"#{c(color.A):X2}{c(color.R):X2}{c(color.G):X2}{c(color.B):X2}";
        }

        public static string ByteArrayToHexString(this byte[] bytes) => CommonMethods.ByteArrayToHexString(bytes);

        public static bool IsEmptyOrWhiteSpaceOrNull(this string value) => string.IsNullOrWhiteSpace(value);

        public static string IsNullOrEmptyThen(this string value, string fallback) => string.IsNullOrEmpty(value) ? fallback : value;

        public static bool IsNullOrEmpty<T>(this ICollection<T> list) => list == null || list.Count == 0;

        /// <summary>
        /// Strips Vietnamese diacritics ("Đà Nẵng" gives "Da Nang"); null stays null.
        /// </summary>
        public static string RemoveSign4VietnameseString(this string value)
        {
            if (value == null)
                return null;
            var sb = new StringBuilder();
            foreach (char ch in value.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                    sb.Append(ch == 'đ' ? 'd' : ch == 'Đ' ? 'D' : ch);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// A Vietnamese phone number: 0 or 84 (or +84) followed by 9 or 10 digits.
        /// </summary>
        public static bool IsPhoneNumber(this string value) => value != null && Regex.IsMatch(value.Trim(), @"^(0|\+?84)\d{9,10}$");

        public static bool IsEmailValid(this string value) => value != null && Regex.IsMatch(value.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsNumberOnly(this string value) => !string.IsNullOrEmpty(value) && value.All(ch => ch >= '0' && ch <= '9');

        /// <summary>
        /// At least 8 characters with a lower-case letter, an upper-case letter and a digit.
        /// </summary>
        public static bool IsStrongPassword(this string value) => value != null && value.Length >= 8
            && value.Any(char.IsLower) && value.Any(char.IsUpper) && value.Any(char.IsDigit);

        /// <summary>
        /// True when the text holds an HTML tag (so it is shown in a web view rather than as a link).
        /// </summary>
        public static bool ContainHTML(this string value) => value != null && Regex.IsMatch(value, @"<\s*/?\s*[a-zA-Z][^>]*>");
    }
}
