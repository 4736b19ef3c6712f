/*
 * A command that callers can ask to raise CanExecuteChanged again.
 */
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework
{
    public interface IDelegateCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
