/*
 * Declares an empty view model with only a parameterless constructor.
 */
namespace GalteVio.ViewModels.Account
{
    class VMProfile : BindingContextExtend.BindingExtent
    {
        public VMProfile()
        {
        }
    }
}
