/*
 * Bindable list item with an id, a name, a nullable IsCapTruePoint flag and a fold or expand
 * State. Its display Color follows the flag.
 */
using GalteVio.ViewModels.BindingContextExtend;
using Xamarin.Forms;

namespace GalteVio.Models
{
    public class MInfoDanhMuc : BindingExtent
    {
        public string Id { get; set; }

        public string Ten { get; set; }

        private bool? _isCapTruePoint = false;
        public bool? IsCapTruePoint
        {
            get => _isCapTruePoint;
            // A null assignment is stored as false, so the getter returns only true or false.
            set => SetProperty(ref _isCapTruePoint, value.HasValue ? value : false);
        }

        /// <summary>
        /// Gray (#8a8a8a) when IsCapTruePoint is true and black otherwise, including while the flag
        /// is false.
        /// </summary>
        public Color Color => (IsCapTruePoint.HasValue && IsCapTruePoint.Value) ? Color.FromHex("#8a8a8a") : Color.FromHex("#000000");

        public static class DanhMucLayoutState
        {
            public static readonly string FoldState = "FoldState";

            public static readonly string ExpandedState = "ExpandedState";
        }

        private string _state = DanhMucLayoutState.FoldState;

        public string State { get => _state; set => SetProperty(ref _state, value); }
    }
}
