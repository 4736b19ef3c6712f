/*
 * MediatR request with no fields that asks for custom action template summaries as an array.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing;

public class GetActionTemplatesRequest : IRequest<IndexingCustomActionSummary[]>
{
}
