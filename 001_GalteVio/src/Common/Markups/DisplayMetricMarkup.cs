using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Common.Markups
{
    /// <summary>
    /// A size as a fraction of the screen: {markup:DisplayMetricMarkup Type=Width, Value=0.5} is
    /// half the screen width, in device-independent units.
    /// </summary>
    [AcceptEmptyServiceProvider]
    public class DisplayMetricMarkup : IMarkupExtension<double>
    {
        public enum MetricType { Width, Height }

        public MetricType Type { get; set; }
        public double Value { get; set; }

        public double ProvideValue(IServiceProvider serviceProvider)
            => (Type == MetricType.Width ? App.ScreenWidth : App.ScreenHeight) * Value;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
