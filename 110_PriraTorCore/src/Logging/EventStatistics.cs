namespace PriraTor.Core.Logging
{
    /// <summary>
    ///     Maintains a record of the number of events logged in each severity category.
    ///     All incremented events are counted from the beginning of the session.
    /// </summary>
    public class EventStatistics
    {
        /// <summary>
        ///     Gets or sets the number of messages with ERROR severity.
        /// </summary>
        public int ErrorCount { get; set; }

        /// <summary>
        ///     Gets or sets the number of messages with WARNING severity.
        /// </summary>
        public int WarningCount { get; set; }

        /// <summary>
        ///     Gets or sets the number of messages with INFO severity.
        /// </summary>
        public int NormalInfoCount { get; set; }

        /// <summary>
        ///     <para>Gets or sets the number of messages with DEBUG severity.</para>
        ///     <para>DEBUG severity is not generally created in release code.</para>
        /// </summary>
        public int DebugCount { get; set; }

        /// <summary>
        ///     <para>Gets or sets the number of messages with TRACE severity.</para>
        ///     <para>TRACE severity is not generally created in release code.</para>
        /// </summary>
        public int TraceCount { get; set; }

        /// <summary>
        ///     Creates a copy of these statistics.
        /// </summary>
        /// <returns>A shallow copy of this object.</returns>
        public EventStatistics Clone()
        {
            // The properties are all ints, so this shallow copy is a fully independent snapshot.
            return (EventStatistics)MemberwiseClone();
        }
    }
}
