/*
 * Base view model that creates one Request per instance, which derived view models use for their
 * API calls.
 */
using GalteVio.Common.Bussiness;
using Xamarin.CommunityToolkit.ObjectModel;

namespace GalteVio.ViewModels.BindingContextExtend
{
    public class BindingExtent : ObservableObject
    {
        public Request request = null;

        public BindingExtent()
        {
            request = new GalteVio.Common.Bussiness.Request();
        }
    }
}
