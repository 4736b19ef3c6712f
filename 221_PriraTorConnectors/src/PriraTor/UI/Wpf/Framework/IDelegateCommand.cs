/*
 * A WPF command whose owner can raise CanExecuteChanged on demand.
 */
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework;

public interface IDelegateCommand : ICommand
{
    void RaiseCanExecuteChanged();
}
