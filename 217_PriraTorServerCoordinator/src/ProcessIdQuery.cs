using System.Diagnostics;

namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Gets the process Id of the current Coordinator process.
    /// </summary>
    internal class ProcessIdQuery
    {
        private int? _processId;

        public int Query()
        {
            // The id never changes for the life of the process, so it is cached after the first
            // lookup.
            return _processId ??= GetProcessId();
        }

        private int GetProcessId()
        {
            // The Process object is disposed at once; only the id is kept.
            using var process = Process.GetCurrentProcess();

            return process.Id;
        }
    }
}
