/*
 * Xamarin.Forms page whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Builds the XAML-declared controls; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
