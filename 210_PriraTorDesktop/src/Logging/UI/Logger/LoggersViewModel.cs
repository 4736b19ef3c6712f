/*
 * Bindable state for the debug log window: the file list, busy flag, screen line limit, the
 * default, Screen and File severities, the file-logging switch, the window title and the commands.
 * The presenter fills every value and command. Value-type properties notify through
 * SetValueProperty, reference ones through SetProperty.
 */
using System.Collections.ObjectModel;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LoggersViewModel : ObservableObject
{
	private ObservableCollection<LoggerFileViewModel> _loggerFiles;
	private bool _isBusy;
	private int _cacheLineLimit;
	private LogLevel _defaultSeverity;
	private LogLevel _screenSeverity;
	private LogLevel _fileSeverity;
	private bool _fileLoggingEnabled;
	private LogViewModel _screenLog;
	private string _windowText = string.Empty;

	public ObservableCollection<LoggerFileViewModel> LoggerFiles {
		get => _loggerFiles;
		set => _loggerFiles = value;
	}

	public bool IsBusy {
		get => _isBusy;
		set => SetValueProperty(ref _isBusy, value);
	}

	/// <summary>
	/// Zero or below means no trimming, because the presenter's render loop trims the screen log
	/// only when this is positive.
	/// </summary>
	public int CacheLineLimit {
		get => _cacheLineLimit;
		set => SetValueProperty(ref _cacheLineLimit, value);
	}

	public LogLevel DefaultSeverity {
		get => _defaultSeverity;
		set => SetValueProperty(ref _defaultSeverity, value);
	}

	public LogLevel ScreenSeverity {
		get => _screenSeverity;
		set => SetValueProperty(ref _screenSeverity, value);
	}

	public LogLevel FileSeverity {
		get => _fileSeverity;
		set => SetValueProperty(ref _fileSeverity, value);
	}

	public bool FileLoggingEnabled {
		get => _fileLoggingEnabled;
		set => SetValueProperty(ref _fileLoggingEnabled, value);
	}

	/// <summary>
	/// Holds no value of its own and forwards to ScreenLog, so ScreenLog must be set first. Its
	/// change notice comes from OnScreenFollowNewMessagesChanged, which the presenter calls when
	/// the screen log's FollowNewMessages changes.
	/// </summary>
	public bool FollowNewScreenMessages {
		get => ScreenLog.FollowNewMessages;

		set => ScreenLog.FollowNewMessages = value;
	}

	public void OnScreenFollowNewMessagesChanged()
	{
		NotifyPropertyChanged(nameof(FollowNewScreenMessages));
	}

	public LogViewModel ScreenLog {
		get => _screenLog;
		set => SetProperty(ref _screenLog, value);
	}

	public string WindowText {
		get => _windowText;
		set => SetProperty(ref _windowText, value);
	}

	public IDelegateCommand SetCacheLines { get; set; }

	public IDelegateCommand SetAllSeverity { get; set; }

	public IDelegateCommand SetScreenSeverity { get; set; }

	public IDelegateCommand SetFileSeverity { get; set; }

	public IDelegateCommand StopLogging { get; set; }

	public IDelegateCommand ToggleFileLogging { get; set; }

	public IDelegateCommand SwitchFollow { get; set; }
}
