/*
 * Carries message content, a HasMessage flag and the save id as a string.
 */
namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models
{
    public class GetSaveMessageResponse
    {
        public string Content { get; set; }
        public bool HasMessage { get; set; }
        public string SaveId { get; set; }
    }
}
