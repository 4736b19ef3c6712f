/*
 * MediatR request answered with IntegrationSearchResults for one field on a page, with the search
 * input in Payload and the entity id passed alongside.
 */
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class ExecuteIntegrationSearchRequest : IRequest<IntegrationSearchResults>
    {
        /// <summary>
        /// Every property is get-only, so this constructor is the only place where values are
        /// assigned.
        /// </summary>
        public ExecuteIntegrationSearchRequest(string pageId, string fieldId, IntegrationSearchPayload payload, string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public IntegrationSearchPayload Payload { get; }

        public string EntityId { get; }
    }
}
