/*
 * Holds the notification HTML content returned for a page query.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetNotificationHtmlContentResponse
    {
        public string Content { get; set; }
    }
}
