/*
 * A command that can tell listeners to query CanExecute again on demand.
 */
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework
{
    public interface IDelegateCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
