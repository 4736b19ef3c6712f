namespace PriraTor.UI.Wpf.Framework;

/// <summary>
///     Exposes methods for the extended delegate command
/// </summary>
public interface IDelegateCommand
    : System.Windows.Input.ICommand
{
    /// <summary>
    ///     Raises the can execute changed event
    /// </summary>
    void RaiseCanExecuteChanged();
}
