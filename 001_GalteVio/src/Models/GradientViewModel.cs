/*
 * Holds the settings for drawing a gradient view: its colors, width and height, optional rounded
 * corners with a radius, and a LeftToRight flag.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalteVio.Models
{
    public class GradientViewModel
    {
        public Color[] GradientColors { get; set; }

        public double ViewWidth { get; set; }

        public double ViewHeight { get; set; }

        public bool RoundCorners { get; set; }

        public double CornerRadius { get; set; }

        public bool LeftToRight { get; set; }
    }
}
