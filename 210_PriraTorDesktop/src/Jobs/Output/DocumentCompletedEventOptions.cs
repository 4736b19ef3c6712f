/*
 * Describes a completed output document: its path and page count, which must be set, plus KFI zone
 * error count and index files.
 */
namespace PriraTor.Desktop.Jobs.Output
{
    using System;

    internal class DocumentCompletedEventOptions
    {
        public required string OutputFilePath { get; init; }
        public required int OutputPageCount { get; init; }
        public int KfiZoneErrorsCount { get; init; }
        public string[] KfiIndexFiles { get; init; } = Array.Empty<string>();
    }
}
