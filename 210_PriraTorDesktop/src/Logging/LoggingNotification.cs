/*
 * Reports a message both to the application log and to the user. The user sees a modal message box
 * when dialogs are allowed, and the text goes to the Windows event log when
 * ApplicationInstance.SuppressDialogs is set. The three severity methods follow the same steps:
 * turn null inputs into empty strings, log a single-line copy through ControlLogger, then send the
 * original text to the user channel, logging any failure instead of throwing it. The one-argument
 * overloads use the application name as the caption, and DisplayFallbackErrors uses the warning
 * path to show errors gathered during startup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using Microsoft.Extensions.Logging;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.Logging
{
   internal static class LoggingNotification
   {
      /// <summary>True when the message went to a dialog; false when dialogs are suppressed and it went to the event log.</summary>
      internal static bool LogErrorAndShowUser(string error_message, string caption_text)
      {
         try
         {
            // Null message and caption become empty strings, so the Replace call and the dialog
            // never receive null.
            caption_text = caption_text ?? string.Empty;
            error_message = error_message ?? string.Empty;
            try
            {
               // Line breaks become spaces so the log holds one line, while the dialog and the
               // event log keep the original layout. Failures here are swallowed, so a logger that
               // is missing or not yet set through ControlLogger.SetInstance does not stop the
               // user from seeing the message.
               ControlLogger.Instance.LogError(error_message.Replace("\n", " "));
            }
            catch
            {
            }

            // With dialogs suppressed, nothing blocks on a message box; the text goes to the event
            // log with the entry type that matches the severity.
            if (ApplicationInstance.SuppressDialogs)
               WriteEventLogEntry(error_message, EventLogEntryType.Error);
            else
               MessageBox.Show(error_message, caption_text, MessageBoxButton.OK, MessageBoxImage.Error);
         }
         catch (Exception ex)
         {
            ControlLogger.Instance.LogError("{ex}", ex);
         }
         // The result reads the setting again at this point rather than recording what happened,
         // so it is true whenever dialogs are allowed, even if an exception was caught above.
         return !ApplicationInstance.SuppressDialogs;
      }

      /// <summary>True when the message went to a dialog; false when dialogs are suppressed and it went to the event log.</summary>
      internal static bool LogWarningAndShowUser(string error_message, string caption_text)
      {
         try
         {
            caption_text = caption_text ?? string.Empty;
            error_message = error_message ?? string.Empty;
            try
            {
               ControlLogger.Instance.LogWarning(error_message.Replace("\n", " "));
            }
            catch
            {
            }

            if (ApplicationInstance.SuppressDialogs)
               WriteEventLogEntry(error_message, EventLogEntryType.Warning);
            else
               MessageBox.Show(error_message, caption_text, MessageBoxButton.OK, MessageBoxImage.Warning);
         }
         catch (Exception ex)
         {
            ControlLogger.Instance.LogError("{ex}", ex);
         }
         return !ApplicationInstance.SuppressDialogs;
      }

      /// <summary>True when the message went to a dialog; false when dialogs are suppressed and it went to the event log.</summary>
      internal static bool LogInformationAndShowUser(string error_message, string caption_text)
      {
         try
         {
            caption_text = caption_text ?? string.Empty;
            error_message = error_message ?? string.Empty;
            try
            {
               ControlLogger.Instance.LogInformation(error_message.Replace("\n", " "));
            }
            catch
            {
            }

            if (ApplicationInstance.SuppressDialogs)
               WriteEventLogEntry(error_message, EventLogEntryType.Information);
            else
               MessageBox.Show(error_message, caption_text, MessageBoxButton.OK, MessageBoxImage.Information);
         }
         catch (Exception ex)
         {
            ControlLogger.Instance.LogError("{ex}", ex);
         }
         return !ApplicationInstance.SuppressDialogs;
      }

      /// <summary>As the two-argument form, with the application's name as the caption.</summary>
      internal static bool LogWarningAndShowUser(string error_message)
         => LogWarningAndShowUser(error_message, ApplicationInstance.ApplicationInfo?.ApplicationName ?? string.Empty);

      /// <summary>As the two-argument form, with the application's name as the caption.</summary>
      internal static bool LogInformationAndShowUser(string error_message)
         => LogInformationAndShowUser(error_message, ApplicationInstance.ApplicationInfo?.ApplicationName ?? string.Empty);

      private static void WriteEventLogEntry(string message, EventLogEntryType entry_type)
      {
         var appInfo = ApplicationInstance.ApplicationInfo;
         // The event log text gains a second line with the application name and its full version.
         var text = $"{message}\n{appInfo.ApplicationName} {appInfo.FullVersion}";
         OIEventLog.EventLog?.WriteEntry(text, entry_type);
         // When OIEventLog.EventLog is null, the write above is skipped and the entry goes through
         // the static EventLog.WriteEntry, with the application instance name as the event source.
         if (OIEventLog.EventLog == null)
            EventLog.WriteEntry(appInfo.ApplicationInstanceNameWithSpace, text, entry_type);
      }

      internal static void DisplayFallbackErrors()
      {
         try
         {
            try
            {
               string message;
               // Each startup error's BasicText goes on its own line, and a null text gives an
               // empty line; errors "A" and "B" give "A\nB". With none recorded, the user still
               // gets a "No errors logged" notice.
               if (OILogController.Instance.InitialErrors.Any())
                  message = string.Join("\n", OILogController.Instance.InitialErrors.Select(m => m.BasicText ?? ""));
               else
                  message = "No errors logged";

               // The caption carries the running executable's file name.
               LogWarningAndShowUser(message, "PriraTor Startup Errors - " + Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName));
            }
            catch (Exception ex)
            {
               // If gathering the errors fails, that failure is shown through the same warning
               // path.
               LogWarningAndShowUser("Failed to show fall back log. Error: " + ex.Message, "PriraTor - " + Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName));
            }
         }
         catch (Exception ex)
         {
            // Reached only if reporting the failure also throws; the error is then logged instead
            // of shown.
            ControlLogger.Instance.LogError("{ex}", ex);
         }
      }
   }
}
