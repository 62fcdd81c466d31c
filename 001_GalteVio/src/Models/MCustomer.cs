/*
 * Customer contact record with a bindable layout state. State starts at FoldState and raises
 * change notification through SetProperty, and the nested class supplies the two state name
 * strings.
 */
using GalteVio.ViewModels.BindingContextExtend;

namespace GalteVio.Models
{
    public class MCustomer : BindingExtent
    {
        

        public string ID { get; set; }
        public string HoTen { get; set; }
        public string SoDienThoai { get; set; }
        public string DiaChi { get; set; }
        public string Email { get; set; }

        public static class CustomerLayoutState
        {
            public static readonly string FoldState = "FoldState";

            public static readonly string ExpandedState = "ExpandedState";
        }

        /// <summary>
        /// Each customer starts folded until State is set to ExpandedState.
        /// </summary>
        private string _state = CustomerLayoutState.FoldState;

        public string State { get => _state; set => SetProperty(ref _state, value); }
    }
}
