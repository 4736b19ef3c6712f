/*
 * Factory that returns a new NullItemProgress on each call, and every progress it creates shares
 * the logger passed in.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Abstractions.Progress
{
    public class NullItemProgressFactory : IItemProgressFactory
    {
        public NullItemProgressFactory(ILogger logger)
        {
            _logger = logger;
        }

        public ItemProgress CreateItemProgress(string? title = null, string? status_message = null, int status_max = 100, int status_value = 0)
        {
            return new NullItemProgress(_logger, title, status_message, status_max, status_value);
        }

        readonly ILogger _logger;
    }
}
