/*
 * Shows log events in a live window that runs on its own STA thread with its own WPF dispatcher
 * loop. Enabling the logger starts that thread only in an interactive session. Disabling it closes
 * the window and drops the presenter. The window's last position is kept in _windowPosition, so a
 * reopened window and SavePosition can reuse it. While no window exists, LogEvent reports events
 * as handled.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Desktop.Logging.UI.Logger;
using PriraTor.UI.Wpf;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging
{
   internal class ScreenLogger : IEventLogger
   {
      private LoggersPresenter _loggersPresenter;
      private bool _enabled;
      private ManualResetEvent _runningWaitHandle;
      private readonly EventLogManager _logManager;
      private WindowPosition _windowPosition;
      private readonly WindowsEventLogPropertiesListener _propertiesListener;

      public LogFilesQuery LogFilesQuery { get; set; }

      public LoggedApplicationInfo LoggedApplicationInfo { get; set; }

      public ScreenLogger(string id, EventLogManager log_manager, WindowsEventLogPropertiesListener properties_listener)
      {
         Id = id;
         _logManager = log_manager;
         _propertiesListener = properties_listener;
      }

      public string Id { get; }

      public bool LogEvent(LogEventDetails event_details)
      {
         // Returns true when no window is open, so events count as accepted while the screen
         // logger is closed.
         return _loggersPresenter?.LogMessage(event_details) ?? true;
      }

      public void OnDisabled()
      {
         _enabled = false;
         CloseForm();
      }

      public bool OnEnabled()
      {
         // A window needs an interactive session; otherwise a warning goes through the log manager
         // and the logger stays disabled, returning false.
         if (System.Environment.UserInteractive)
         {
            ShowDialogOnNewThread();
            _enabled = true;
         }
         else
         {
            _logManager.LogMessage("Unable to start screen logger when the application is not running in UserInteractive mode", LogLevel.Warning);
            _enabled = false;
         }

         return _enabled;
      }

      public void PostEnabled()
      {
      }

      internal void ShowDialogOnNewThread()
      {
         try
         {
            // An existing presenter means a window is already open, so a second call leaves it
            // alone.
            if (_loggersPresenter != null)
               return;

            using (_runningWaitHandle = new ManualResetEvent(false))
            {
               var thread = new Thread(() =>
               {
                  // Everything in this lambda runs on the new thread, so the presenter and its
                  // window belong to that thread's dispatcher.
                  var presenter = _loggersPresenter = new LoggersPresenter(LoggedApplicationInfo, _logManager, _propertiesListener, 500, LogFilesQuery, new NullWindowPositioner());
                  // Restores the position recorded when the window was last closed or set, if any.
                  presenter.WindowPosition = _windowPosition;
                  presenter.Initialise();
                  // Reading CurrentDispatcher creates this thread's dispatcher before the waiting
                  // caller is released.
                  _ = Dispatcher.CurrentDispatcher;
                  try
                  {
                     // The caller waits at most five seconds, after which the handle is disposed
                     // and the field cleared. Set can then throw, and that failure is ignored.
                     _runningWaitHandle.Set();
                  }
                  catch
                  {
                  }

                  presenter.Show();
                  // Blocks this thread in the dispatcher's message loop, which processes the
                  // window's messages apart from the calling thread.
                  Dispatcher.Run();
               })
               {
                  Name = "Screen Log"
               };
               thread.SetApartmentState(ApartmentState.STA);
               thread.Start();
               // Blocks until the new thread has its presenter and dispatcher ready, or until 5000
               // ms pass, whichever comes first.
               _runningWaitHandle.WaitOne(5000);
            }
         }
         catch (Exception ex)
         {
            System.Windows.Forms.MessageBox.Show("Logging Failed to start: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
         }
         finally
         {
            _runningWaitHandle = null;
         }
      }

      public void CloseForm()
      {
         try
         {
            // Captures the window's position before closing, so the next ShowDialogOnNewThread or
            // SavePosition can reuse it; with no presenter, the stored value is kept.
            _windowPosition = _loggersPresenter?.GetWindowsPosition() ?? _windowPosition;
            _loggersPresenter?.Close();
            _loggersPresenter = null;
         }
         catch (Exception ex)
         {
            ControlLogger.Instance.LogError("{ex}", ex);
         }
      }

      public void SetWindowPosition(WindowPosition position)
      {
         _loggersPresenter?.SetWindowPosition(position);
         // Stored even when no window exists, so the next window opens at this position.
         _windowPosition = position;
      }

      internal void SavePosition(IWindowPositionStore window_position_store)
      {
         // Only an enabled logger has a live window to read from; otherwise the position stored at
         // the last close or SetWindowPosition call is saved. Nothing is written if no position
         // was ever recorded.
         if (_enabled)
            _windowPosition = _loggersPresenter?.GetWindowsPosition() ?? _windowPosition;
         if (_windowPosition != null)
            window_position_store.Save(_windowPosition, true);
      }
   }
}
