/*
 * Lists suppliers with one GET to EINVOICING/Suppliers under the client's base URL, mapping each
 * SupplierDto through SupplierMapper.Map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser
{
    internal sealed class SuppliersRequestBuilder : ISuppliersRequestBuilder
    {
        private readonly ClientRequestInvoker _invoker;

        public SuppliersRequestBuilder(ClientRequestInvoker invoker)
        {
            _invoker = invoker;
        }

        public async Task<ClientResult<List<Supplier>>> ListAsync(CancellationToken cancellation_token)
        {
            // If the request succeeds with null data, Select throws. InvokeAsync catches, logs and
            // returns that as an error result, so callers never see the exception.
            return await _invoker.InvokeAsync<List<SupplierDto>, List<Supplier>>(http_client =>
                http_client.GetAsync<ResponseDto<List<SupplierDto>>>("Suppliers", cancellation_token), items => items.Select(SupplierMapper.Map)          .ToList()).ConfigureAwait(false);
        }
    }
}
