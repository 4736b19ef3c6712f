/*
 * Event data carrying a new severity and a logger Id, which defaults to empty.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging
{
   internal class LoggerSeverityChangedEventArgs : EventArgs
   {
      public LogLevel Severity { get; init; }
      public string Id { get; init; } = string.Empty;
   }
}
