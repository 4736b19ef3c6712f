/*
 * Carries one history event as three plain strings (a timestamp, a type and a data payload) for
 * serialization.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    // ReSharper disable once UnusedType.Global
    public class HistoryDto
    {
        public string Timestamp { get; set; }

        public string Type { get; set; }

        public string Data { get; set; }
    }
}
