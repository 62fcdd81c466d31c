using System;
using Xamarin.Forms;

namespace BeldaNex
{
    /// <summary>
    /// Label styled by a comma list such as "SemiBold,BlueTitle4" or "SemiBold,GreenBold,5": a
    /// weight (Bold, SemiBold, Medium, Regular), a colour name (Blue..., Green..., Red..., Black...)
    /// and a number of lines.
    /// </summary>
    public class CustomLabel : Label
    {
        public static readonly BindableProperty CustomStyleProperty =
            BindableProperty.Create(nameof(CustomStyle), typeof(string), typeof(CustomLabel), null,
                propertyChanged: (b, o, n) => ApplyStyle((Label)b, (string)n));

        public string CustomStyle
        {
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }

        private static void ApplyStyle(Label label, string style)
        {
            foreach (var token in (style ?? "").Split(','))
            {
                string t = token.Trim();
                if (int.TryParse(t, out int lines))
                    label.MaxLines = lines;
                else if (t.EndsWith("Bold", StringComparison.Ordinal) || t == "SemiBold")
                    label.FontAttributes = FontAttributes.Bold;
                if (t.StartsWith("Blue", StringComparison.Ordinal)) label.TextColor = Color.FromHex("#2C7CEB");
                else if (t.StartsWith("Green", StringComparison.Ordinal)) label.TextColor = Color.FromHex("#2E7D32");
                else if (t.StartsWith("Red", StringComparison.Ordinal)) label.TextColor = Color.FromHex("#ED2226");
                else if (t.StartsWith("Black", StringComparison.Ordinal)) label.TextColor = Color.Black;
            }
        }
    }
}
