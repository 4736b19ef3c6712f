/*
 * Carries a page id and message text that SetSaveMessageContentHandler writes, as given, to that
 * page's save.html template.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class SetSaveMessageContentRequest : IRequest<SetSaveMessageContentResponse>
    {
        public string PageId { get; }
        public string MessageContent { get; }

        public SetSaveMessageContentRequest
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
