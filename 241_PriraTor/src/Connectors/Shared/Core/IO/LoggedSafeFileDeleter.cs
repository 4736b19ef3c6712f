/*
 * SafeFileDeleter hooks that log each deletion only at debug level, log failures with the full
 * exception at error level, and stay quiet when the file does not exist.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal class LoggedSafeFileDeleter : SafeFileDeleter
    {
        private readonly ILogger _logger;

        public LoggedSafeFileDeleter(ILogger logger)
        {
            _logger = logger;
        }

        protected override void OnDeleting(string path)
        {
            _logger.LogDebug($"Deleting file '{path}'");
        }

        protected override void OnError(Exception ex, string path)
        {
            _logger.LogError("{ex}", ex);
        }

        protected override void OnMissing(string path)
        {
            //no logging, quiet
        }
    }
}
