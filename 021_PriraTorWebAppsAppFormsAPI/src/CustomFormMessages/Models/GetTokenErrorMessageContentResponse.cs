/*
 * Holds token-error template text that GetTokenErrorMessageHandler then runs through its filter.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetTokenErrorMessageContentResponse
    {
        public string Content { get; set; }
    }
}
