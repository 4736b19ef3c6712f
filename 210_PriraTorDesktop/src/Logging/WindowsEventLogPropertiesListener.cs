/*
 * Turns logger property changes into .NET events: each On method raises its matching event with
 * the logger Id and the new value, and does nothing when no handler is subscribed.
 */
using System;
using PriraTor.Core.Logging;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging
{
   internal class WindowsEventLogPropertiesListener : IEventLogPropertiesListener
   {
      public event EventHandler<LoggerEnabledChangedEventArgs> LoggerEnabledChanged;
      public event EventHandler<LoggerSeverityChangedEventArgs> LoggerSeverityChanged;
      public event EventHandler<LoggerSeverityChangedEventArgs> DefaultSeverityChanged;

      public void OnLoggerEnabledChanged(string logger_id, bool enabled)
      {
         LoggerEnabledChanged?.Invoke(this, new LoggerEnabledChangedEventArgs { Id = logger_id, Enabled = enabled });
      }

      public void OnLoggerSeverityChanged(string logger_id, LogLevel severity)
      {
         LoggerSeverityChanged?.Invoke(this, new LoggerSeverityChangedEventArgs { Id = logger_id, Severity = severity });
      }

      public void OnDefaultSeverityChanged(LogLevel severity)
      {
         // A default-severity change applies to no single logger, so Id keeps its empty-string
         // default.
         DefaultSeverityChanged?.Invoke(this, new LoggerSeverityChangedEventArgs { Severity = severity });
      }
   }
}
