using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  /// <summary>
  /// An asynchronous delegate command.
  /// </summary>
  public class AsyncDelegateCommand : ICommand
  {
    private readonly Func<Task> _execute;
    private readonly Func<bool> _canExecute;

    /// <summary>
    /// Constructor
    /// </summary>
    public AsyncDelegateCommand(Func<Task> execute, Func<bool> can_execute = null)
    {
      _execute = execute ?? throw new ArgumentNullException(nameof(execute));
      _canExecute = can_execute;
    }

    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Whether the delegate command can be executed.
    /// </summary>
    public bool CanExecute(object parameter)
    {
      return _canExecute?.Invoke() ?? true;
    }

    /// <summary>
    /// The logic to execute to perform the command.
    /// </summary>
    public async void Execute(object parameter)
    {
      // Execute is async void, so an exception from the delegate is not returned to the caller,
      // and ConfigureAwait(false) lets the code after the await run off the UI thread.
      await _execute.Invoke().ConfigureAwait(false);
    }

    /// <summary>
    /// Raise a CanExecuteChanged event.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
      CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
  }

  /// <summary>
  /// Asynchronous delegate command with a templateed paramater.
  /// </summary>
  public class AsyncDelegateCommand<T> : ICommand
  {
    private readonly Func<T, Task> _execute;
    private readonly Func<T, bool> _canExecute;

    /// <summary>
    /// Constructor
    /// </summary>
    public AsyncDelegateCommand(Func<T, Task> execute, Func<T, bool> can_execute = null)
    {
      _execute = execute ?? throw new ArgumentNullException(nameof(execute));
      _canExecute = can_execute;
    }

    public event EventHandler CanExecuteChanged;

    /// <summary>
    /// Whether the delegate can be executed.
    /// </summary>
    public bool CanExecute(object parameter)
    {
      // The parameter is cast to T directly, so a parameter of the wrong type throws
      // InvalidCastException; a null parameter becomes default only when T is a reference or
      // nullable type.
      return _canExecute?.Invoke((T)parameter) ?? true;
    }

    /// <summary>
    /// The logic to execute to perform this command.
    /// </summary>
    public async void Execute(object parameter)
    {
      await _execute.Invoke((T)parameter).ConfigureAwait(false);
    }

    /// <summary>
    /// Raise can execute changed event.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
      CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
