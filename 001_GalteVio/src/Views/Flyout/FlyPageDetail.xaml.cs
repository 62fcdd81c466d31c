/*
 * A Xamarin.Forms page with no logic of its own; its content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalteVio.Views.Flyout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyPageDetail : ContentPage
    {
        public FlyPageDetail()
        {
            // Builds the XAML-defined controls; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
