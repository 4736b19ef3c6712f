/*
 * Carries a page id and HTML text that SetNotificationHtmlContentHandler writes to that page's
 * DFA-Dispatch.html template file.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class SetNotificationHtmlContentRequest : IRequest<SetNotificationHtmlContentResponse>
    {
        public string PageId { get; }
        public string MessageContent { get; }

        /// <summary>
        /// The content is kept unchanged, and the handler writes it out as given.
        /// </summary>
        public SetNotificationHtmlContentRequest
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
