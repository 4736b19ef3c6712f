namespace PriraTor.RestSync.Domain.Enums;

/// <summary>
/// Selects which Job request and response fields drive paging.
/// </summary>
public enum PagingStrategies
{
    /// <summary>
    /// No paging controls. This is the default.
    /// </summary>
    None = 0,

    /// <summary>
    /// Response returns next page URL
    /// </summary>
    ResponsePageLink,

    /// <summary>
    /// Request returns page number and size for next request
    /// </summary>
    RequestParameters,

    /// <summary>
    /// Incrementing page number and size for successive requests
    /// </summary>
    IncrementingPageNumber
}
