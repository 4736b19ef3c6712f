/*
 * Holds settings for the size-based request timeout: a minimum and an allowance per megabyte.
 */
namespace PriraTor.Connectors.Shared.Http.MessageHandlers;

public sealed class RequestTimeoutOptions
{
    public TimeSpan Minimum { get; set; } = TimeSpan.FromSeconds(100);

    public TimeSpan PerMegabyte { get; set; } = TimeSpan.FromSeconds(25);
}
