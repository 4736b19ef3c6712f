/*
 * Fixed record of the logged application's description, user, computer and start time; every
 * property must be given when the object is created.
 */
using System;

namespace PriraTor.Desktop.Logging
{
   internal class LoggedApplicationInfo
   {
      public required string ApplicationDescription { get; init; }
      public required string UserName { get; init; }
      public required string ComputerName { get; init; }
      public required DateTime StartTime { get; init; }
   }
}
