using System.Collections.Generic;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// PDF document metadata: title, author, subject, keywords, and optional bookmarks.
    /// </summary>
    public class PdfMetadata
    {
        /// <summary>
        /// Each member may be null when the source PDF does not set it.
        /// </summary>
        public string Title { get; set; }

        public string Author { get; set; }

        public string Subject { get; set; }

        public List<string> Keywords { get; set; }

        /// <summary>
        /// Optional; null means there are no bookmarks.
        /// </summary>
        public List<string> Bookmarks { get; set; }
    }
}
