using GalteVio.ViewModels.BindingContextExtend;
using Xamarin.Forms;

namespace GalteVio.Models.ProductMaterial {
    /// <summary>
    /// Bindable value entered for one additional product attribute. It holds the attribute id and
    /// name, an optional unit id and name, and the text value. IsNumber chooses which keyboard is
    /// offered.
    /// </summary>
    public class MAdditionalValue : BindingExtent {
        private int _idProductionAddition;

        public int IdProductAddition { get => _idProductionAddition; set => SetProperty(ref _idProductionAddition, value ); }

        private string _nameProductAddition;

        public string NameProductAddition { get => _nameProductAddition; set => SetProperty(ref _nameProductAddition, value ); }

        private int? _idProductUnit;

        /// <summary>
        /// Nullable, so a value can carry no unit id.
        /// </summary>
        public int? IdProductUnit { get => _idProductUnit; set => SetProperty(ref _idProductUnit, value); }

        private string _nameProductUnit;

        public string NameProductUnit { get => _nameProductUnit; set => SetProperty(ref _nameProductUnit, value); }

        private string _value;

        /// <summary>
        /// Kept as a string even when IsNumber is true, so numeric input is still stored as text.
        /// </summary>
        public string Value { get => _value; set => SetProperty(ref _value, value ); }

        private bool _isNumber;

        public bool IsNumber { get => _isNumber; set { SetProperty(ref _isNumber, value); } }

        /// <summary>
        /// Numeric keyboard when IsNumber is true, plain otherwise; it is recomputed on each read.
        /// </summary>
        public Keyboard Keyboard => IsNumber ? Keyboard.Numeric : Keyboard.Plain;
    }
}
