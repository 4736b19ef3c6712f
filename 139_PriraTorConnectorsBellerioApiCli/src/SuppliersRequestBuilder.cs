/*
 * Lists suppliers in one GET call. The envelope's list is mapped item by item through
 * SupplierMapper, and failures are returned as a ClientResult.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser;

internal sealed class SuppliersRequestBuilder : ISuppliersRequestBuilder
{
    private readonly ClientRequestInvoker _invoker;

    public SuppliersRequestBuilder(ClientRequestInvoker invoker)
    {
        _invoker = invoker;
    }

    public async Task<ClientResult<List<Supplier>>> ListAsync(CancellationToken cancellation_token)
    {
        // No query string is sent here, unlike the other list calls. A null Data list makes Select
        // throw, which InvokeAsync catches and reports as an Error.
        const string unfetched_api_url = "v1/Suppliers";
        return await _invoker.InvokeAsync<List<SupplierDto>, List<Supplier>>(
                            http_client => http_client.GetAsync<ResponseDto<List<SupplierDto>>>(unfetched_api_url,
                                                                                                 cancellation_token: cancellation_token),
                            mapper: items => items.Select(SupplierMapper.Map).ToList())
                                     .ConfigureAwait(false);
    }
}
