/*
 * A settable property bag with no behaviour. Callers fill it to carry per-document output choices,
 * such as target naming pieces, upload control, index output type and error reasons.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Managers;
using FluentResults;
using System.Collections.Generic;

namespace PriraTor.Core.Routing.Managers
{
    public class OutputDocumentOptions
    {
        public UnsupportedFileActions FileAction { get; set; }

        public string RuleMatchText { get; set; }

        public string SubFolderPath { get; set; }

        /// <summary>
        /// The name without extension, the suffix and the delimiter are kept as separate pieces;
        /// nothing here joins them.
        /// </summary>
        public string TargetFileNameNoExt { get; set; }
        public string TargetFileNameSuffix { get; set; }
        public string TargetFileNameDelimiter { get; set; }

        public string CurrentUploadName { get; set; }
        public bool SkipUpload { get; set; }

        public bool ForceOutputOriginalFile { get; set; }

        public IndexesOutputType IndexesOutputType { get; set; }

        /// <summary>
        /// FluentResults errors; the list stays null unless a caller assigns one.
        /// </summary>
        public IReadOnlyList<IError> ExceptionReasons { get; set; }

        public string PromptedIndexBaseName { get; set; }

        public string SourceDocumentBaseName { get; set; }
    }
}
