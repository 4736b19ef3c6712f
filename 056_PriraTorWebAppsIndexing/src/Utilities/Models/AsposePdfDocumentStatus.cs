/*
 * Holds the outcome of a PDF edit: a success flag and a message that stays empty unless one is
 * given.
 */
namespace PriraTor.WebApps.Indexing.Utilities.Models;

public class AsposePdfDocumentStatus
{
    public bool Success { get; set; }
    public string Message { get; set; }

    public AsposePdfDocumentStatus(bool success = true, string message = "")
    {
        Success = success;
        Message = message;
    }
}
