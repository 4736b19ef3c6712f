/*
 * Carries the page id for a MediatR query that returns that page's stored save-message content.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetSaveMessageContentRequest : IRequest<GetSaveMessageContentResponse>
    {
        public string PageId { get; }

        public GetSaveMessageContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }
}
