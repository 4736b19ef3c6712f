/*
 * Wraps a subfolder-route batch with a cancel flag, which ExecuteAsync turns into its own
 * cancelled result.
 */
namespace PriraTor.Desktop.Jobs.Input;

internal class ImportUserSelectedFolderResult
{
    public required ImportFolderResult ImportFolderResult { get; init; }
    public bool UserCancelled { get; set; }
}
