/*
 * Runs the debug log window, which shows live log events and can open log files in extra tabs.
 * LogMessage turns each incoming event into a LogMessageViewModel, queues it and signals an async
 * event. The loop started in View_ContentRendered drains that queue on the UI thread into the
 * screen log, trims old lines and awaits the next signal when idle. Close sets a flag and signals,
 * so the loop ends, stores the window position, closes the view, detaches the listener handlers
 * and sets CloseHandled. Logger severity and enablement flow both ways between view model commands
 * and the log manager.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Size = System.Windows.Size;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LoggersPresenter : PresenterWindow<LoggersViewModel, LoggersView>
{
	/// <summary>
	/// Hand-off between LogMessage and the render loop; only the loop dequeues.
	/// </summary>
	private readonly ConcurrentQueue<LogMessageViewModel> _messages;
	private readonly AsyncAutoResetEvent _messageAddedEvent;
	/// <summary>
	/// Set by Close. It ends the render loop and makes GetWindowsPosition return the stored
	/// position instead of reading the view.
	/// </summary>
	private bool _closeRequested;
	private readonly LoggedApplicationInfo _loggedApplicationInfo;
	private readonly EventLogManager? _logManager;
	private readonly WindowsEventLogPropertiesListener _propertiesListener;
	private readonly int _maxLineCount;
	private readonly LogFilesQuery _logFilesQuery;

	private LogPresenter? _screenLogPresenter;

	/// <summary>
	/// True once the render loop has closed the window and detached the listener handlers.
	/// </summary>
	public bool CloseHandled { get; private set; }

	public WindowPosition WindowPosition { get; set; }

	protected override void OnInitialise()
	{
		// The screen log presenter starts without a view; OnAttachViewEvents attaches the window's
		// ScreenLogView to it later.
		_screenLogPresenter = new LogPresenter("Current", new EmptyLogMessageViewModelQuery(), new LoggedApplicationInfoQuery(_loggedApplicationInfo));
		_screenLogPresenter.InitialiseWithoutView();

		// Without a log manager, the severities fall back to default(LogLevel), which is Trace.
		ViewModel = new LoggersViewModel
		{
			ScreenLog = _screenLogPresenter.GetViewModel(),
			WindowText = ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Debug Log",
			CacheLineLimit = _maxLineCount,
			DefaultSeverity = _logManager?.MinSeverityLevelDefault ?? default,
			FollowNewScreenMessages = true,
			ScreenSeverity = _logManager?.GetLoggerSeverity("Screen") ?? default,
			SetScreenSeverity = Register(new DelegateCommand<LogLevel>(severity => SetTargetSeverity("Screen", severity))),
			SetFileSeverity = Register(new DelegateCommand<LogLevel>(severity => SetTargetSeverity("File", severity))),
			FileSeverity = _logManager?.GetLoggerSeverity("File") ?? default,
			ToggleFileLogging = Register(new DelegateCommand(() => ToggleEnableTarget("File"))),
			StopLogging = Register(new DelegateCommand(() => _logManager?.SetAllEnabled(false))),
		};

		ViewModel.ScreenLog.PropertyChanged += ScreenLog_PropertyChanged!;

		// Can execute only when the requested limit differs from the current one; with limit 1000,
		// choosing 1000 again is disabled.
		ViewModel.SetCacheLines = Register(new DelegateCommand<int>(
			lines => {
				ViewModel.CacheLineLimit = lines;
			},
			lines => ViewModel.CacheLineLimit != lines
		), nameof(LoggersViewModel.CacheLineLimit));

		ViewModel.SetAllSeverity = new DelegateCommand<LogLevel>(
			severity => SetAllSeverity(severity)
		);

		ViewModel.SwitchFollow = new DelegateCommand(() => ViewModel.FollowNewScreenMessages = !ViewModel.FollowNewScreenMessages);

		// These handlers are detached at the end of View_ContentRendered, after the loop stops.
		_propertiesListener.LoggerEnabledChanged += LogManager_LoggerEnabledChanged;
		_propertiesListener.LoggerSeverityChanged += LogManager_LoggerSeverityChanged;
		_propertiesListener.DefaultSeverityChanged += _logManager_DefaultSeverityChanged;

		RefreshAvailableLogFiles();
	}

	private void ScreenLog_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// FollowNewScreenMessages only forwards to ScreenLog, so a change there has to be
		// re-announced on the outer view model.
		if (e.PropertyName == nameof(LogViewModel.FollowNewMessages))
		{
			ViewModel.OnScreenFollowNewMessagesChanged();
		}
	}

	/// <summary>
	/// Rebuilds the list from disk on each call and wires each file's Open to load it into a new
	/// tab. It then appends a Browse entry in the Other group with index 3, the same index
	/// LogFilesQuery gives unmatched files.
	/// </summary>
	private void RefreshAvailableLogFiles()
	{
		ViewModel.LoggerFiles = [];

		foreach (var log_file in _logFilesQuery.Execute())
		{
			log_file.Open = new DelegateCommand(() => OnLogFileSelected(log_file.Name, log_file.Path));

			ViewModel.LoggerFiles.Add(log_file);
		}

		ViewModel.LoggerFiles.Add(new LoggerFileViewModel
		{
			Name = "Browse..",
			Group = "Other",
			GroupIndex = 3,
			Open = new DelegateCommand(OnBrowseFileSelected)
		});
	}

	protected override void OnAttachViewEvents()
	{
		View.ContentRendered += View_ContentRendered;
		View.Closing += View_Closing;
		// Once the window has closed, its dispatcher is shut down.
		View.Closed += (_, _) => View.Dispatcher.InvokeShutdown();
		View.ShowActivated = false;

		_screenLogPresenter.AttachedView = View.ScreenLogView;
	}

	protected override void OnAttachViewModelEvents()
	{
	}

	/// <summary>
	/// Loads a log file into a new tab. A load or parse failure is shown in a message box and
	/// logged as a warning with the exception, and no tab is added. IsBusy is cleared on both
	/// paths.
	/// </summary>
	private void OnLogFileSelected(string name, string path)
	{
		ViewModel.IsBusy = true;

		FileLogPresenter presenter;

		try
		{
			presenter = new FileLogPresenter(name, path, new LoggedApplicationInfoQuery(_loggedApplicationInfo));
			presenter.Initialise();
		}
		catch (Exception ex)
		{
			MessageBox.Show(
				$"Failed to load '{path}' (Possible syntax error or it is stored in an unsupported log format).",
				ApplicationInstance.ApplicationInfo.ApplicationName + " - Log Read Error", MessageBoxButton.OK, MessageBoxImage.Warning
			);

			_logManager?.LogMessage($"Failed to load '{path}' (Possible syntax error or it is stored in an unsupported log format). {ex}", LogLevel.Warning);

			ViewModel.IsBusy = false;
			return;
		}

		var view_model = presenter.GetViewModel();
		var view = presenter.GetView();

		var header = new LogTabHeader
		{
			DataContext = view_model
		};

		var tab_item = new TabItem
		{
			Header = header,
			Content = view
		};

		// The new tab goes before the last existing tab; with three tabs it is inserted at index
		// 2, ahead of the third.
		View.LoggersTabs.Items.Insert(
			View.LoggersTabs.Items.Count - 1,
			tab_item
		);

		View.LoggersTabs.SelectedItem = tab_item;

		// Removes exactly the TabItem captured here, so each loaded file's close command affects
		// only its own tab.
		view_model.Close = new DelegateCommand(() => View.LoggersTabs.Items.Remove(tab_item));

		// The file list is rebuilt so new files and changed write times appear.
		RefreshAvailableLogFiles();

		ViewModel.IsBusy = false;
	}

	private void OnBrowseFileSelected()
	{
		// Offers .log, .txt or any file. The chosen file takes the same loading path, titled by
		// its file name.
		var dialog = new OpenFileDialog
		{
			DefaultExt = ".log",
			Filter = "Log files|*.log|Text Files|*.txt|All Files|*.*"
		};

		if (dialog.ShowDialog() == true)
		{
			OnLogFileSelected(Path.GetFileName(dialog.FileName), dialog.FileName);
		}
	}

	/// <summary>
	/// The queue and the signal exist from construction, so LogMessage can queue events before the
	/// window renders; the render loop drains them once it starts.
	/// </summary>
	public LoggersPresenter(LoggedApplicationInfo logged_application_info, EventLogManager? log_manager,
	                        WindowsEventLogPropertiesListener properties_listener, int max_line_count,
	                        LogFilesQuery log_files_query, IWindowPositioner window_positioner)
		: base(window_positioner)
	{
		_loggedApplicationInfo = logged_application_info;
		_logManager = log_manager;
		_propertiesListener = properties_listener;
		_maxLineCount = max_line_count;
		_logFilesQuery = log_files_query;
		_messages = new ConcurrentQueue<LogMessageViewModel>();
		_messageAddedEvent = new AsyncAutoResetEvent();
	}

	void _logManager_DefaultSeverityChanged(object sender, LoggerSeverityChangedEventArgs e)
	{
		ViewModel.DefaultSeverity = e.Severity;
	}

	void LogManager_LoggerEnabledChanged(object sender, LoggerEnabledChangedEventArgs e)
	{
		ViewModel.FileLoggingEnabled = _logManager.GetLoggerEnabled("File");
	}

	/// <summary>
	/// Both severities are re-read from the manager and applied on the UI thread through
	/// ThreadSafeInvoke.
	/// </summary>
	void LogManager_LoggerSeverityChanged(object sender, LoggerSeverityChangedEventArgs e)
	{
		ThreadSafeInvoke(() => {
			ViewModel.ScreenSeverity = _logManager.GetLoggerSeverity("Screen");
			ViewModel.FileSeverity = _logManager.GetLoggerSeverity("File");
		});
	}

	/// <summary>
	/// Off the view's thread, the action is queued asynchronously and this method returns at once.
	/// On that thread, or before a view exists, the action runs inline.
	/// </summary>
	void ThreadSafeInvoke(Action action)
	{
		if (View != null && !View.Dispatcher.CheckAccess())
		{
			View.Dispatcher.InvokeAsync(action);
		}
		else
		{
			action();
		}
	}

	internal void ToggleEnableTarget(string target_id)
	{
		// Flips the named logger's enabled state by reading it and writing the opposite.
		_logManager.SetLoggerEnabled(target_id, !_logManager.GetLoggerEnabled(target_id));
	}

	internal void SetTargetSeverity(string target_id, LogLevel message_severity)
	{
		_logManager.SetLoggerSeverity(target_id, message_severity);
	}

	internal void SetAllSeverity(LogLevel message_severity)
	{
		_logManager.SetMinSeverityOnAll(message_severity);
	}

	/// <summary>
	/// Restores any saved position, then runs the message loop for the window's lifetime. When the
	/// queue is empty, it updates the counts, trims the screen log and waits; otherwise it adds one
	/// message per pass. A limit of 1000 with 1003 lines removes three lines from index 0, the
	/// oldest.
	/// </summary>
	async void View_ContentRendered(object sender, EventArgs e)
	{
		if (WindowPosition != null)
		{
			SetWindowPositionLocal(WindowPosition);
		}

		while (!_closeRequested)
		{
			if (_messages.IsEmpty)
			{
				// Shows the counts as "errors, warnings". Without a log manager both parts are
				// empty, which gives ", ".
				ViewModel.ScreenLog.EventStats = $"{_logManager?.Statistics.ErrorCount}, {_logManager?.Statistics.WarningCount}";

				if (ViewModel.CacheLineLimit > 0)
				{
					while (ViewModel.ScreenLog.LogMessages.Count > ViewModel.CacheLineLimit)
					{
						ViewModel.ScreenLog.LogMessages.RemoveAt(0);
					}
				}

				// Woken by LogMessage after a new event, or by Close.
				await _messageAddedEvent.WaitAsync();
			}
			else if (_messages.TryDequeue(out var message))
			{
				ViewModel.ScreenLog.LogMessages.Add(message);
			}
		}

		// The position is captured before closing so that GetWindowsPosition can still return it
		// afterwards.
		WindowPosition = WindowUtil.ExtractWindowPosition(View);

		View.Close();

		if (_logManager != null)
		{
			// Errors while detaching are ignored, so CloseHandled is still set.
			try
			{
				_propertiesListener.LoggerEnabledChanged -= LogManager_LoggerEnabledChanged;
				_propertiesListener.LoggerSeverityChanged -= LogManager_LoggerSeverityChanged;
				_propertiesListener.DefaultSeverityChanged -= _logManager_DefaultSeverityChanged;
			}
			catch
			{
				// ignored
			}
		}

		CloseHandled = true;
	}

	void View_Closing(object sender, CancelEventArgs e)
	{
		/**
		 *	If user closes the window while logging is still enabled
		 *	we disable logging and cancel the close until no logging is in-progress.
		 */
		if (!_closeRequested)
		{
			// The first close while the Screen logger is enabled is cancelled and that logger is
			// disabled. Once Close has set the flag, or when Screen logging is off or there is no
			// manager, the window closes normally.
			if (_logManager?.GetLoggerEnabled("Screen") ?? false)
			{
				e.Cancel = true;

				_logManager.SetLoggerEnabled("Screen", false);
			}
		}
	}

	/// <summary>
	/// Callback for incoming log output
	/// </summary>
	internal bool LogMessage(LogEventDetails log_event)
	{
		// Event time keeps milliseconds, for example 14:03:07.125.
		var message_model = new LogMessageViewModel
		{
			SeverityText = SeverityShortName(log_event.SeverityLevel),
			Severity = log_event.SeverityLevel,
			Description = log_event.BasicText,
			EventTime = log_event.EventTime.ToString("HH:mm:ss.fff")
		};

		_messages.Enqueue(message_model);

		// Wakes the render loop if it is waiting in WaitAsync.
		_messageAddedEvent.Set();

		// Every event is reported as accepted.
		return true;
	}

	static string SeverityShortName(LogLevel severity)
	{
		// Any level without a label here, such as LogLevel.None, throws, so LogMessage throws
		// before queuing.
		return severity switch
		{
			LogLevel.Information => "INFO",
			LogLevel.Debug => "DEBUG",
			LogLevel.Warning => "WARN",
			LogLevel.Error => "ERROR",
			LogLevel.Critical => "CRITICAL",
			LogLevel.Trace => "TRACE",
			_ => throw new ArgumentOutOfRangeException(nameof(severity))
		};
	}

	public void Close()
	{
		// The flag is set before the signal, so the woken loop sees it and exits; messages still
		// queued at that point are not added.
		_closeRequested = true;
		_messageAddedEvent.Set();
	}

	public void SetWindowPosition(WindowPosition window_position)
	{
		try
		{
			// Applies the position synchronously on the view's thread. Any exception is swallowed
			// and the position is left as it was.
			View.Dispatcher.Invoke(() => SetWindowPositionLocal(window_position));
		}
		catch
		{
			// Ignore position
		}
	}

	void SetWindowPositionLocal(WindowPosition window_position)
	{
		// Uses the saved bounds and window state against the screen area; the other arguments are
		// null or empty.
		WindowUtil.PositionWindow(
			View,
			new WindowHelper(View),
			null,
			WindowStartPositions.ScreenArea,
			window_position.Bounds,
			Rect.Empty,
			window_position.State,
			Size.Empty
		);
	}

	public WindowPosition GetWindowsPosition()
	{
		// While the window is open, this reads the live position on the UI thread and stores it.
		// After Close, it returns the position saved at shutdown.
		if (!_closeRequested)
		{
			View.Dispatcher.Invoke(() => WindowPosition = GetWindowPositionLocal());
		}

		return WindowPosition;
	}

	private WindowPosition GetWindowPositionLocal()
	{
		return WindowUtil.ExtractWindowPosition(View);
	}
}
