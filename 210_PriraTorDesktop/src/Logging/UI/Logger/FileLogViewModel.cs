/*
 * Bindable state for one loaded log file: its path, the LogViewModel listing its messages, and a
 * Close command. Each setter raises change notification through SetProperty.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class FileLogViewModel : ObservableObject
{
	private string _path = string.Empty;
	private LogViewModel _log;
	private IDelegateCommand _close;

	public string Path {
		get => _path;
		set => SetProperty(ref _path, value, nameof(Path));
	}

	public LogViewModel Log {
		get => _log;
		set => SetProperty(ref _log, value);
	}

	public IDelegateCommand Close {
		get => _close;
		set => SetProperty(ref _close, value);
	}
}
