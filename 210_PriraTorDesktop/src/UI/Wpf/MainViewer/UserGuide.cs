/*
 * Bindable guidance text with an optional command and an enabled flag.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class UserGuide : ObservableObject
	{
		private string _text = string.Empty;
		private IDelegateCommand? _command;
		private bool _enabled;

		public string Text
		{
			get => _text;
			set => SetProperty(ref _text, value);
		}

		public IDelegateCommand? Command
		{
			get => _command;
			set => SetProperty(ref _command, value);
		}

		public bool Enabled
		{
			get => _enabled;
			set
			{
				SetValueProperty(ref _enabled, value);
				// Runs after the flag is stored, so controls bound to the command ask CanExecute
				// again and see the new value. Nothing is raised when no command is set.
				_command?.RaiseCanExecuteChanged();
			}
		}
	}
}
