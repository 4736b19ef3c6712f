/*
 * How a job pages: not at all, by following a response link, through request parameters, or by
 * incrementing page numbers.
 */
namespace PriraTor.RestSync.Api.Models;

public enum PagingStrategies
{
    None,
    ResponsePageLink,
    RequestParameters,
    IncrementingPageNumber,
}
