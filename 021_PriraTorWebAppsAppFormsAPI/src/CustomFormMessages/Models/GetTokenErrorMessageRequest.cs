/*
 * Carries a page id and a save token to GetTokenErrorMessageHandler, whose filter exposes the
 * token as the saveToken member.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetTokenErrorMessageRequest : IRequest<GetTokenErrorMessageResponse>
    {
        public string PageId { get; }
        public string SaveToken { get; }

        public GetTokenErrorMessageRequest(string pageId, string token)
        {
            PageId = pageId;
            SaveToken = token;
        }
    }
}
