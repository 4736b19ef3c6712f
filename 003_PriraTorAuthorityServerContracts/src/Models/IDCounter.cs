using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// A numbering counter: each increment adds Step to CurrentValue, and OutputValue is the value
    /// shown to clients (Prefix plus the value zero-padded to PaddingWidth).
    /// </summary>
    public record IDCounter
    {
        /// <summary>
        /// The IDs of the rows in the IDCounterTypes table; CounterType holds one of them.
        /// </summary>
        public enum CounterTypes
        {
            STANDARD = 1,
            TIMED = 2
        }

        public int ID { get; set; }
        public string CounterName { get; set; }
        public int CounterType { get; set; }
        public string Prefix { get; set; }
        public int PaddingWidth { get; set; }
        public int Step { get; set; }
        public long CurrentValue { get; set; }
        public string OutputValue { get; set; }
        public DateTimeOffset Created { get; set; }
        public bool Disabled { get; set; }
    }
}
