/*
 * Holds one process-wide logger: SetInstance replaces it and rejects null, and Instance stays null
 * until it is first set.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Logging
{
   internal static class ControlLogger
   {
      public static ILogger Instance { get; private set; }

      public static void SetInstance(ILogger logger)
      {
         Instance = logger ?? throw new ArgumentNullException(nameof(logger));
      }
   }
}
