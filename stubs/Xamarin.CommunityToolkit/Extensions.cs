// Stand-in for Xamarin.CommunityToolkit: TranslateExtension ({xct:Translate Key} in XAML, or
// new TranslateExtension { Text = key }.ProvideValue(null) in code) and DisplayToastAsync.
// Phone hook: ToastExtensions.ToastShown (static event, the toast's text) is raised for every
// toast; the phone shows that text. DisplayToastAsync completes when the toast's time is up.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>A binding to the key's text in LocalizationResourceManager.Current, which updates on a culture change.</summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
            new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public static class ToastExtensions
    {
        public static event Action<string> ToastShown;

        public static Task DisplayToastAsync(this VisualElement element, string message, int durationMilliseconds = 3000)
        {
            ToastShown?.Invoke(message);
            return Task.Delay(durationMilliseconds);
        }
    }
}
