using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;

namespace PriraTor.Desktop.Jobs.Input;

internal class ImportFolderResult
{
    public List<InputDocument>? SourceDocuments { get; set; }
    public CombineFileActions CombineFileAction { get; set; }
    /// <summary>
    /// When true, the compiler treats SourceDocuments as non-null; the list can still be empty.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(SourceDocuments))]
    public bool Success { get; set; }
    public bool UserCancelled { get; set; }
}
