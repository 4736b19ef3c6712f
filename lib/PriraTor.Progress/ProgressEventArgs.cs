// PriraTor.Progress: one progress report (how far, and what is being done), as Core's progress
// handlers and document renderers report and read it.
using System;

namespace PriraTor.Progress
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double percent_completed, string message)
        {
            PercentCompleted = percent_completed;
            Message = message;
        }

        /// <summary>
        /// 0 to 100; a value of 100 or more means done.
        /// </summary>
        public double PercentCompleted { get; }

        public string Message { get; }
    }
}
