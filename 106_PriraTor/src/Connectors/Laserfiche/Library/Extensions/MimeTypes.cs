namespace PriraTor.Connectors.Laserfiche.Library.Extensions
{
    /// <summary>The MIME type an uploaded electronic file is stored with, from its extension (MimeKit's table).</summary>
    internal static class MimeTypes
    {
        /// <summary>The MIME type of an extension (with or without its dot); application/octet-stream when unknown.</summary>
        public static string GetMimeType(string extension) =>
            MimeKit.MimeTypes.GetMimeType("file." + (extension ?? string.Empty).TrimStart('.'));
    }
}
