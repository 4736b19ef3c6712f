/*
 * MediatR request answered with an IntegrationLookupResponse, carrying page, field and entity ids
 * plus an IntegrationLookupRequest model.
 */
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class ExecuteIntegrationLookupRequest : IRequest<IntegrationLookupResponse>
    {
        /// <summary>
        /// All four values are set once here. The properties are get-only, so the request cannot be
        /// altered afterwards.
        /// </summary>
        public ExecuteIntegrationLookupRequest(string pageId, string fieldId, IntegrationLookupRequest request, string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Request = request;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public IntegrationLookupRequest Request { get; }

        public string EntityId { get; }
    }
}
