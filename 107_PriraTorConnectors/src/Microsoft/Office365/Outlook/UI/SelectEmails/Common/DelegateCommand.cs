using System;
using System.Windows.Input;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  /// <summary>
  /// A delegate command.
  /// </summary>
  public class DelegateCommand : ICommand
  {
    public event EventHandler CanExecuteChanged;

    private readonly Action _execute;
    private readonly Func<bool> _canExecute;

    /// <summary>
    /// Execute must not be null, while a null can_execute means the command can always run.
    /// </summary>
    public DelegateCommand(Action execute, Func<bool> can_execute = null)
    {
      _execute = execute ?? throw new ArgumentNullException(nameof(execute));
      _canExecute = can_execute;
    }

    /// <summary>
    /// Whether the command can be executed.
    /// </summary>
    public bool CanExecute(object parameter)
    {
      return _canExecute?.Invoke() ?? true;
    }

    /// <summary>
    /// The logic to execute to perform the command.
    /// </summary>
    public void Execute(object parameter)
    {
      _execute.Invoke();
    }

    /// <summary>
    /// Invoke the CanExecuteChanged event.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
      CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
  }

  /// <summary>
  /// Templated delegate command.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class DelegateCommand<T> : ICommand
  {
    public event EventHandler CanExecuteChanged;

    private readonly Action<T> _execute;
    private readonly Func<T, bool> _canExecute;

    /// <summary>
    /// Default constructor
    /// </summary>
    public DelegateCommand(Action<T> execute, Func<T, bool> can_execute = null)
    {
      _execute = execute ?? throw new ArgumentNullException(nameof(execute));
      _canExecute = can_execute;
    }

    /// <summary>
    /// Whether the command can execute.
    /// </summary>
    public bool CanExecute(object parameter)
    {
      // The parameter is cast to T, so a command parameter of the wrong type throws here and again
      // in Execute.
      return _canExecute?.Invoke((T)parameter) ?? true;
    }

    /// <summary>
    /// What to execute to perform the command.
    /// </summary>
    public void Execute(object parameter)
    {
      _execute.Invoke((T)parameter);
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
