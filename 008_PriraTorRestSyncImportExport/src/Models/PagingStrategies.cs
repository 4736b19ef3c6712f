/*
 * How a job pages through responses, written as names.
 */
namespace PriraTor.RestSync.ImportExport.Models
{
    public enum PagingStrategies
    {
        None = 0,
        ResponsePageLink = 1,
        RequestParameters = 2,
        IncrementingPageNumber = 3
    }
}
