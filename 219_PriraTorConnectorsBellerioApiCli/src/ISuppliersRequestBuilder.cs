/*
 * Lists suppliers as a result wrapping a list, so callers test IsSuccess before using Value.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public interface ISuppliersRequestBuilder
{
    Task<ClientResult<List<Supplier>>> ListAsync(CancellationToken cancellation_token);
}
