/*
 * Filtered token-error content plus HasMessage, which the handler sets to false when that content
 * is empty.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetTokenErrorMessageResponse
    {
        public string Content { get; set; }
        public bool HasMessage { get; set; }
        public string SaveId { get; set; }

    }
}
