/*
 * Event data naming a logger by Id and giving its new enabled state.
 */
using System;

namespace PriraTor.Desktop.Logging
{
   internal class LoggerEnabledChangedEventArgs : EventArgs
   {
      public required string Id { get; init; }
      public required bool Enabled { get; init; }
   }
}
