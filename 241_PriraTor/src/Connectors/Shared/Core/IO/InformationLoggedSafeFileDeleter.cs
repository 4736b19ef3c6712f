/*
 * SafeFileDeleter hooks that log each deletion at information level, log failures with the full
 * exception at error level, and say nothing when the file is already gone.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal class InformationLoggedSafeFileDeleter : SafeFileDeleter
    {
        private readonly ILogger _logger;

        public InformationLoggedSafeFileDeleter(ILogger logger)
        {
            _logger = logger;
        }

        protected override void OnDeleting(string path)
        {
            _logger.LogInformation($"Deleting file '{path}'");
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
