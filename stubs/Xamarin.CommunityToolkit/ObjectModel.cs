// Stand-in for Xamarin.CommunityToolkit: ObservableObject (property change notification for the
// app's view models) and AsyncCommand / AsyncCommand<T> (commands that run a Task).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores the value and raises PropertyChanged, only when it differs from the old one.</summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public class AsyncCommand : ICommand
    {
        readonly Func<Task> execute;

        public AsyncCommand(Func<Task> execute) => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }
        bool ICommand.CanExecute(object parameter) => true;
        async void ICommand.Execute(object parameter) => await execute();
    }

    public class AsyncCommand<T> : ICommand
    {
        readonly Func<T, Task> execute;

        public AsyncCommand(Func<T, Task> execute) => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }
        bool ICommand.CanExecute(object parameter) => true;
        async void ICommand.Execute(object parameter) => await execute((T)parameter);
    }
}
