using System;

namespace Drarivan.Loader.Net
{
    /// <summary>
    /// Thrown when the worker library cannot be loaded from any candidate path after all retries.
    /// </summary>
    [Serializable()]
    internal class WorkerLoaderException : Exception
    {
        public WorkerLoaderException() : base()
        {
        }

        public WorkerLoaderException(string message) : base(message)
        {
        }

        public WorkerLoaderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
