/*
 * Delegates that fetch one page of results by offset and limit, either synchronously or
 * asynchronously.
 */
using Blackbaud.Common;
using Blackbaud.SkyApi;
using System.Threading.Tasks;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi
{
    internal delegate PageResult<T> FetchPageDelegate<T>(int offset, int limit);

    internal delegate Task<PageResult<T>> FetchPageAsyncDelegate<T>(int offset, int limit);
}
