/*
 * Holds the save-message content returned for a page query.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetSaveMessageContentResponse
    {
        public string Content { get; set; }
    }
}
