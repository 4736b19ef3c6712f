/*
 * Attachment upload outcome: a success flag and a response string.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class UploadAttachmentResponseModel
    {
        public bool Success { get; set; }
        public string Response { get; set; }
    }
}
