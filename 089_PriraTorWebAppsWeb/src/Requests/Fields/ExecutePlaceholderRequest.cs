/*
 * MediatR request answered with an ExecutePlaceholderResult for one field. It carries the page id,
 * the field id and the placeholder payload.
 */
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Executes the Placeholder Script Rule
    /// </summary>
    public class ExecutePlaceholderRequest : IRequest<ExecutePlaceholderResult>
    {
        public string PageId { get; }

        public string FieldId { get; }

        public ExecutePlaceholderPayload Payload { get; }

        /// <summary>
        /// Only this constructor assigns the three get-only properties declared above it.
        /// </summary>
        public ExecutePlaceholderRequest(string pageId, string fieldId, ExecutePlaceholderPayload payload)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
            this.Payload = payload;
        }
    }
}
