/*
 * Outcome of the import-file form: the selection options the user chose and a cancel flag, both
 * set only at construction.
 */
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents;

namespace PriraTor.Desktop.Jobs.Input;

internal class ShowImportFileFormResult
{
    public SelectImportFileOptions? SelectImportFileOptions { get; init; }
    [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(SelectImportFileOptions))]
    public bool UserCancelled { get; init; }
}
