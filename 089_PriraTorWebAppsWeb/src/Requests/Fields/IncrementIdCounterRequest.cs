/*
 * MediatR request naming a page and one of its fields. Its handler answers with a string.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class IncrementIdCounterRequest : IRequest<string>
    {
        public string PageId { get; }

        public string FieldId { get; }

        public IncrementIdCounterRequest(string pageId, string fieldId)
        {
            this.PageId = pageId;
            this.FieldId = fieldId;
        }
    }
}
