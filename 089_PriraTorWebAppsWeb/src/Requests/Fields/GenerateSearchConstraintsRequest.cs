/*
 * MediatR request answered with VueDefaultConstraints, built from a field's
 * GenerateSearchConstraintsPayload plus page, field and entity ids.
 */
using PriraTor.WebApps.Web.Models.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class GenerateSearchConstraintsRequest : IRequest<VueDefaultConstraints>
    {
        /// <summary>
        /// Values are stored as passed. Because the properties are get-only, the handler sees
        /// exactly what this constructor received.
        /// </summary>
        public GenerateSearchConstraintsRequest(string pageId, string fieldId,
            GenerateSearchConstraintsPayload payload, string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public GenerateSearchConstraintsPayload Payload { get; }

        public string EntityId { get; }
    }
}
