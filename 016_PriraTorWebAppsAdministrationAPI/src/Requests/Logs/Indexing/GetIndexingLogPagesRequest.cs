using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs.Indexing;

/// <summary>
/// Lists the indexing pages whose logs can be viewed.
/// </summary>
public class GetIndexingLogPagesRequest : IRequest<IEnumerable<AppPageModel>>
{
}
