/*
 * MediatR request whose handler answers with a string for a date default rule.
 */
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    /// <summary>
    /// Executes Date Default Script Rule
    /// </summary>
    public class ExecuteDateDefaultRequest : IRequest<string>
    {
        /// <summary>
        /// The payload comes first here, unlike the other field requests, which take the page id
        /// first. Every property keeps a public setter.
        /// </summary>
        public ExecuteDateDefaultRequest(DateDefaultPayload payload, string pageId, string fieldId)
        {
            Payload = payload;
            PageId = pageId;
            FieldId = fieldId;
        }

        public DateDefaultPayload Payload { get; set; }

        public string PageId { get; set; }

        public string FieldId { get; set; }
    }
}
