/*
 * Echoes back the token-error content that was written.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class SetTokenErrorMessageContentResponse
    {
        public string Content { get; set; }
    }
}
