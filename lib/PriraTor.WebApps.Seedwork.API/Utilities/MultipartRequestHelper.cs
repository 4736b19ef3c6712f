using System;

namespace PriraTor.WebApps.Seedwork.API.Utilities
{
    /// <summary>
    /// Checks on requests whose body is read section by section with a MultipartReader.
    /// </summary>
    public static class MultipartRequestHelper
    {
        public static bool IsMultipartContentType(string contentType) =>
            !string.IsNullOrEmpty(contentType) && contentType.IndexOf("multipart/", StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
