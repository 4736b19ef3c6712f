using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework
{
    /// <summary>
    /// While it is included in other libraries this represents an extract from PRISM with the modification that 
    /// the <see cref="CommandManager.RequerySuggested"/> events are wired to the <see cref="RaiseCanExecuteChanged"/> method
    /// rather than when <see cref="RaiseCanExecuteChanged"/> gets invoked only.
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
        /// <summary>
        /// Raises CanExecuteChanged so that bound controls query CanExecute again and refresh their
        /// enabled state.
        /// </summary>
        void RaiseCanExecuteChanged();
    }
}
