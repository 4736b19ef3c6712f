/*
 * Result of redirecting an output document. ErrorMessage can be changed after creation, unlike the
 * init-only properties.
 */
using System.Collections.Generic;
using PriraTor.Kfis.Output;

namespace PriraTor.Core.Routing.Output;

public class RedirectOutputDocumentResult 
{
    public bool Success { get; init; }
    public string OutputFilePath { get; init; } = string.Empty;
    public string ErrorMessage { get; set; } = string.Empty;
    public IReadOnlyList<TargetIndexFile> TargetIndexFiles { get; init; } = [];
}
