/*
 * A message query whose Execute yields an empty sequence every time.
 */
using System.Collections.Generic;

namespace PriraTor.Desktop.Logging.UI.Logger
{
   internal class EmptyLogMessageViewModelQuery : ILogMessageViewModelQuery
   {
      public IEnumerable<LogMessageViewModel> Execute()
      {
         yield break;
      }
   }
}
