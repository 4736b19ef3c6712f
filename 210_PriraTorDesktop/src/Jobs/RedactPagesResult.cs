/*
 * Reports success or failure, with an error message that defaults to empty.
 */
namespace PriraTor.Desktop.Jobs;

internal class RedactPagesResult
{
    public bool Succeeded { get; init; }
    public string ErrorMessage { get; init; } = string.Empty;
}
