/*
 * Init-only result of outputting a document to a folder, holding the target path, matched rule
 * index and error reasons. ExceptionReasons is null unless set.
 */
using System.Collections.Generic;
using FluentResults;

namespace PriraTor.Core.Routing.Output;

public class OutputDocumentToFolderResult
{
    public bool Success { get; init; }
        
    public string OutputTargetPath { get; init; } = string.Empty;
        
    public int MatchedRuleIndex { get; init; }
        
    public bool OutputCopiesProcessed { get; init; }

    public IReadOnlyList<IError> ExceptionReasons { get; init; }
}
