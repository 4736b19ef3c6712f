/*
 * Maps a Graph attachment to a file extension: file attachments use their name from the last dot
 * on, item attachments get ".eml", and any other kind gets an empty string.
 */
using Graph = Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions
{
  public static class AttachmentExtensions
  {
    public static string GetFileExtension(this Graph.Attachment attachment)
    {
      var extension = attachment switch
      {
        Graph.FileAttachment a => GetExtensionIgnoringInvalidChars(a.Name),
        Graph.ItemAttachment _ => ".eml",
        _ => string.Empty
      };

      return extension;
    }
    private static string GetExtensionIgnoringInvalidChars(string filename)
    {
      if (string.IsNullOrEmpty(filename))
        return string.Empty;

      // The last dot wins, so "a.tar.gz" yields ".gz", and a name with no dot yields an empty
      // string.
      var result = filename.LastIndexOf('.');

      if (result > -1)
        return filename.Substring(result);
      else
        return string.Empty;
    }

    public static string GetFileExtensionWithoutDot(this Graph.Attachment attachment)
    {
      return attachment.GetFileExtension().TrimStart('.');
    }
  }
}
