using System.Diagnostics.CodeAnalysis;
using PriraTor.Core.Documents;
using PriraTor.Core.Exceptions;

namespace PriraTor.Desktop.Jobs.Input;
#nullable enable
/// <summary>
/// Returned by SelectFileToImport to describe a file selection as selected files, a user cancel, or
/// a caught exception.
/// </summary>
internal class ImportFileSelectionResult
{
    public ImportFileDetails? ImportFileDetails { get; set; }
    public bool UserCancelled { get; set; }
    public Exception? Exception { get; set; }
    /// <summary>
    /// Succeeded looks only at Exception, so a cancel also counts as succeeded and callers check
    /// UserCancelled as well. The attributes let nullable analysis treat ImportFileDetails as
    /// non-null after a true check and Exception as non-null after a false one.
    /// </summary>
    [MemberNotNullWhen(true, nameof(ImportFileDetails))]
    [MemberNotNullWhen(false, nameof(Exception))]
    public bool Succeeded => Exception is null;
}
