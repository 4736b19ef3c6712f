/*
 * Wraps an asynchronous delegate as a WPF command, casting the object parameter to T before
 * calling the optional predicate and the execute delegate; listeners re-query CanExecute only when
 * RaiseCanExecuteChanged is called.
 */
using System;
using System.Threading.Tasks;

namespace PriraTor.UI.Wpf.Framework;

public class AsyncDelegateCommand<T>(Func<T, Task> execute, Func<T, bool>? can_execute = null) : IDelegateCommand
{
    private readonly Func<T, Task> _execute = execute ?? throw new ArgumentNullException(nameof(execute));
    private readonly Func<T, bool>? _canExecute = can_execute;

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter)
    {
        // With no predicate supplied, the command is always executable.
        return _canExecute?.Invoke((T)parameter!) ?? true;
    }

    public async void Execute(object? parameter)
    {
        await _execute((T)parameter!);
    }

    public void RaiseCanExecuteChanged()
    {
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
