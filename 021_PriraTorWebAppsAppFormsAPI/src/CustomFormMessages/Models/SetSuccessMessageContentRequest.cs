/*
 * Carries a page id and message text that SetSuccessMessageContentHandler writes, as given, to the
 * page's success.html template, replacing any earlier content.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class SetSuccessMessageContentRequest : IRequest<SetSuccessMessageContentResponse>
    {
        public string PageId { get; }
        public string MessageContent { get; }

        public SetSuccessMessageContentRequest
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
