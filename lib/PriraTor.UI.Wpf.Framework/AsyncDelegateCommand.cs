namespace PriraTor.UI.Wpf.Framework;

/// <summary>
/// A command that runs an asynchronous action (written for the build: the connectors' presenters create it without a
/// parameter type, beside 241's AsyncDelegateCommand&lt;T&gt;). Without a predicate it is always enabled.
/// </summary>
public class AsyncDelegateCommand(Func<Task> action, Func<bool>? can_execute = null) : IDelegateCommand
{
    private readonly Func<Task> _execute = action ?? throw new ArgumentNullException(nameof(action));

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => can_execute?.Invoke() ?? true;

    /// <summary>async void, as in the generic command: nothing awaits the task.</summary>
    public async void Execute(object? parameter) => await _execute();

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
