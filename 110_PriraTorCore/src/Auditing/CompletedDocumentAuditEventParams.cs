/*
 * Carries the values of one Completed_Work audit row into
 * AuditDatabaseWriter.WriteCompletedDocumentEvent. Its init-only properties are fixed after
 * construction, required ones must be set in the initializer, and optional strings default to
 * empty so unset values are written as empty text.
 */
using System;

namespace PriraTor.Core.Auditing
{
    public class CompletedDocumentAuditEventParams
    {
        // as it stands, this will either be the job name or a route name
        public required string JobOrRouteName { get; init; }
        public required string ModuleType { get; init; }
        public required string DestinationName { get; init; }

        public required string InputFilename { get; init; }
        public required string InputDirectory { get; init; }
        public required string OutputFilename { get; init; }
        public required string OutputDirectory { get; init; }
        public string OutputEmail { get; init; } = string.Empty;
        public string OutputFtpServer { get; init; } = string.Empty;
        public int PageCount { get; init; }
        public long FileSize { get; init; }
        public DateTime FileCreatedDate { get; init; }
        public int ElapsedTime { get; init; }
        public required string FileType { get; init; }
        public string RuleName { get; init; } = string.Empty;
        public int KeyStrokes { get; init; }
        public int ZoneErrors { get; init; }
        public string ScannerSettings { get; init; } = string.Empty;
        public string EnhancementSettings { get; init; } = string.Empty;
        /// <summary>
        /// Only the first two non-blank entries are written, as KFI_Index_File and KFI_Index_File2;
        /// any others are ignored.
        /// </summary>
        public string[] KfiIndexFiles { get; init; } = [];
    }
}
