// Stand-in for the MimeTypeMap.List package (not served here): the extension to MIME types lookup that
// 024 calls. The lookup is handed on to MediaTypeMap.Core's map.
using System;
using System.Collections.Generic;

namespace MimeTypeMap.List
{
    public static class MimeTypeMap
    {
        /// <summary>The MIME types of a file extension (with or without its leading dot); the map's own default for an unknown one.</summary>
        public static IList<string> GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return Array.Empty<string>();
            }

            return new[] { MimeTypes.MimeTypeMap.GetMimeType(extension) };
        }
    }
}
