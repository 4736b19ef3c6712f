/*
 * A command whose owner can raise CanExecuteChanged so bound controls re-query it.
 */
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework;

public interface IDelegateCommand : ICommand
{
    void RaiseCanExecuteChanged();
}
