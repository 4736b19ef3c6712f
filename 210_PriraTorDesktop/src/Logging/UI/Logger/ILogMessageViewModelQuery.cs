/*
 * Runs a query that yields log message view models as an enumerable.
 */
using System.Collections.Generic;

namespace PriraTor.Desktop.Logging.UI.Logger
{
    internal interface ILogMessageViewModelQuery
    {
        IEnumerable<LogMessageViewModel> Execute();
    }
}
