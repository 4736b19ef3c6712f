/*
 * MediatR request answered with IntegrationBrowseResults for one field, carrying an
 * IntegrationBrowsePayload and the entity id.
 */
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;
using NJsonSchema.Annotations;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class GetBrowseNodeRequest : IRequest<IntegrationBrowseResults>
    {
        /// <summary>
        /// The NJsonSchema NotNull attributes mark the page and field ids as non-null for schema
        /// generation, but the constructor itself does not check them.
        /// </summary>
        public GetBrowseNodeRequest([NotNull] string pageId, [NotNull] string fieldId, IntegrationBrowsePayload payload,
            string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public IntegrationBrowsePayload Payload { get; }

        public string EntityId { get; }
    }
}
