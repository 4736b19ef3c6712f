/*
 * MediatR request answered with IntegrationSearchTypes for one field. It passes an
 * IntegrationSearchTypesPayload and the entity id along with the page and field ids.
 */
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class GetIntegrationSearchTypesRequest : IRequest<IntegrationSearchTypes>
    {
        /// <summary>
        /// Each argument is copied to a matching get-only property.
        /// </summary>
        public GetIntegrationSearchTypesRequest(string pageId, string fieldId,
            IntegrationSearchTypesPayload payload, string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public IntegrationSearchTypesPayload Payload { get; }

        public string EntityId { get; }
    }
}
