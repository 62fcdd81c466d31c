using System.Windows.Input;
using Xamarin.Forms;

namespace GalteVio.Common.Helpers
{
    /// <summary>
    /// Event trigger action that runs a command of the element's binding context, e.g.
    /// Handler="{Binding OnAppearingCommand}". A trigger action is not bindable, so the binding is
    /// kept and evaluated against the element each time the event fires.
    /// </summary>
    public class GeneralEventTrigger : TriggerAction<VisualElement>
    {
        public BindingBase Handler { get; set; }

        protected override void Invoke(VisualElement sender)
        {
            if (!(Handler is Binding binding))
                return;
            var probe = new Probe { BindingContext = sender.BindingContext };
            probe.SetBinding(Probe.ValueProperty, new Binding(binding.Path, BindingMode.OneWay, binding.Converter, binding.ConverterParameter, null, binding.Source));
            var command = probe.GetValue(Probe.ValueProperty) as ICommand;
            if (command?.CanExecute(null) == true)
                command.Execute(null);
        }

        private class Probe : BindableObject
        {
            public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(object), typeof(Probe));
        }
    }
}
