/*
 * Carries the page id for the MediatR query that GetTokenErrorMessageHandler sends to fetch the
 * raw token-error message content.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetTokenErrorMessageContentRequest : IRequest<GetTokenErrorMessageContentResponse>
    {
        public string PageId { get; }

        public GetTokenErrorMessageContentRequest(string pageId)
        {
            PageId = pageId;
        }
    }
}
