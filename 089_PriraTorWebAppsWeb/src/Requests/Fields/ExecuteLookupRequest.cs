/*
 * Wraps a field's LookupPayload together with page, field and entity ids, so that a MediatR
 * handler can return LookupResults.
 */
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Executes the lookup method on the automation server
    /// </summary>
    public class ExecuteLookupRequest : IRequest<LookupResults>
    {
        /// <summary>
        /// The four arguments map one-to-one onto get-only properties, and each is stored exactly
        /// as passed.
        /// </summary>
        public ExecuteLookupRequest(string pageId, string fieldId, LookupPayload payload, string entityId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
            this.EntityId = entityId;
        }

        public string PageId { get; }

        public string FieldId { get; }

        public LookupPayload Payload { get; }

        public string EntityId { get; }
    }
}
