/*
 * An ICommand that callers can prompt to raise CanExecuteChanged, so WPF re-queries availability.
 */
using System.Windows.Input;

namespace PriraTor.UI.Wpf.Framework {
	public interface IDelegateCommand : ICommand {
		// Methods
		void					RaiseCanExecuteChanged();
	}
}
