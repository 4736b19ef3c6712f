using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;

namespace PriraTor.Desktop.Jobs.Input;

internal record ImportFolderResult
{
    public List<InputDocument>? SourceDocuments { get; set; }
    public CombineFileActions CombineFileAction { get; set; }
    /// <summary>
    /// When true, the compiler treats SourceDocuments as non-null; the list can still be empty.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(SourceDocuments))]
    public bool Success { get; set; }
    public bool UserCancelled { get; set; }
    /// <summary>
    /// The folder the documents were taken from (the chosen subfolder, else the job's import
    /// folder); a new batch is named after it.
    /// </summary>
    public string? InputFolder { get; init; }
    /// <summary>
    /// The job's enhancement profile for folder imports, used to process the harvested pages.
    /// </summary>
    public EnhanceProfileConfiguration? EnhancementProfile { get; init; }
    /// <summary>
    /// Where unattended imports move files that failed to render.
    /// </summary>
    public string? ErrorsFolder { get; init; }
    /// <summary>
    /// Set when the import failed while rendering; Process reports it to the user.
    /// </summary>
    public string? ErrorMessage { get; init; }
}
