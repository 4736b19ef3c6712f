/*
 * Holds the message, description and exception of an executor error.
 */
using System;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class ExecutorError
    {
        public string Message { get; set; }
        public string Description { get; set; }
        public Exception Exception { get; set; }
    }
}
