/*
 * Holds the success-message content returned for a page.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetSuccessMessageContentResponse
    {
        public string Content { get; set; }
    }
}
