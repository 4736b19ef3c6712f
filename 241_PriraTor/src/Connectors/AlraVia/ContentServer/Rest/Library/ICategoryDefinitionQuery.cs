using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using AlraVia.ContentServer.Rest.Api.Clients;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;

/// <summary>Reads a category's definition (its attributes) by the category's node id.</summary>
internal interface ICategoryDefinitionQuery
{
    Task<ClientResult<CategoryInfo>> QueryByIdAsync(long id, CancellationToken cancellation_token);
}
