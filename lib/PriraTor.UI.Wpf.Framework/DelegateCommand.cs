using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework;

/// <summary>
/// A command that runs an action (written for the build: the connectors' view models create it beside
/// AsyncDelegateCommand, which no part's copy of this framework holds). Without a predicate it is always enabled.
/// </summary>
public class DelegateCommand(Action action, Func<bool>? can_execute = null) : IDelegateCommand
{
    private readonly Action _execute = action ?? throw new ArgumentNullException(nameof(action));

    /// <summary>The form with the action named execute_action (the integration settings' browse command).</summary>
    public DelegateCommand(Action execute_action) : this(execute_action, null)
    {
    }

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => can_execute?.Invoke() ?? true;

    public void Execute(object? parameter) => _execute();

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}

/// <summary>A command that runs an action with the command parameter.</summary>
public class DelegateCommand<T>(Action<T> execute, Func<T, bool>? can_execute = null) : IDelegateCommand
{
    private readonly Action<T> _execute = execute ?? throw new ArgumentNullException(nameof(execute));

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => can_execute?.Invoke((T)parameter!) ?? true;

    public void Execute(object? parameter) => _execute((T)parameter!);

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
