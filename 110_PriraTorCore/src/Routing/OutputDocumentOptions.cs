/*
 * Carries the settings for one document output. The string properties default to empty and the two
 * flags to false. ExceptionReasons starts null. The two base names can be set only when the object
 * is created. The general exception handler, for one, sets only FileAction.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Managers;
using FluentResults;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace PriraTor.Core.Routing
{
    public class OutputDocumentOptions
    {
        public string RuleMatchText { get; set; } = string.Empty;

        public UnsupportedFileActions FileAction { get; set; }

        public string SubFolderPath { get; set; } = string.Empty;

        public string TargetFileNameNoExt { get; set; } = string.Empty;

        public string TargetFileNameSuffix { get; set; } = string.Empty;

        public string TargetFileNameDelimiter { get; set; } = string.Empty;

        public string CurrentUploadName { get; set; } = string.Empty;

        public bool SkipUpload { get; set; } = false;

        public bool ForceOutputOriginalFile { get; set; } = false;

        public IndexesOutputType IndexesOutputType { get; set; }

        public string PromptedIndexBaseName { get; init; } = string.Empty;

        public string SourceDocumentBaseName { get; init; } = string.Empty;

        public IReadOnlyList<IError> ExceptionReasons { get; set; }
    }
}
