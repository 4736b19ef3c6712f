/*
 * Result of PageRedactor.RedactPages; on failure, ErrorMessage holds the reason.
 */
namespace PriraTor.Core.Routing.Output;

public class RedactPagesResult
{
    public bool Success { get; init; }
    public string ErrorMessage { get; init; } = string.Empty;
}
