/*
 * MediatR request that names a field on a page and carries an ExternalApiPayload; its handler
 * answers with ExternalApiResults. The constructor stores all three values in get-only properties,
 * so they can't change once the request is built.
 */
namespace PriraTor.WebApps.Web.Requests.ExternalApi;

using MediatR;
using PriraTor.WebApps.ExternalApi.Operations;
using Models.Shared.Fields;

public class ExecuteEndpointRequest : IRequest<ExternalApiResults>
{
    public ExecuteEndpointRequest(string pageId, string fieldId, ExternalApiPayload payload)
    {
        PageId = pageId;
        FieldId = fieldId;
        Payload = payload;
    }

    public string PageId { get; }
    public string FieldId { get; }
    public ExternalApiPayload Payload { get; }
}
