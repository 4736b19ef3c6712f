/*
 * Carries a page id and message text that SetTokenErrorMessageContentHandler writes to
 * tokenError.html, the file that GetTokenErrorMessageHandler later checks for and filters.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class SetTokenErrorMessageContentRequest : IRequest<SetTokenErrorMessageContentResponse>
    {
        public string PageId { get; }
        public string MessageContent { get; }

        public SetTokenErrorMessageContentRequest
            (
                string pageId,
                string messageContent
            )
        {
            PageId = pageId;
            MessageContent = messageContent;
        }
    }
}
