/*
 * Window-title queries always throw NotSupportedException here, so callers in this context cannot
 * rely on them.
 */
using System;

namespace PriraTor.Core.Kfis.Services
{
    internal class NotSupportedWindowTitleQueryService : IWindowTitleQueryService
    {
        public string Query(string window_title_pattern)
        {
            throw new NotSupportedException("Querying a window title is not supported in this context");
        }
    }
}
