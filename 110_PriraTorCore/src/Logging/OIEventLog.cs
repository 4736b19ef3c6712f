using System.Diagnostics;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// EventLog singleton
    /// Sole instance of EventLog.
    /// </summary>
    public static class OIEventLog
    {
        /// <summary>
        /// Gets or sets the instance of the EventLog.
        /// </summary>
        public static EventLog EventLog { get; set; }
    }
}
