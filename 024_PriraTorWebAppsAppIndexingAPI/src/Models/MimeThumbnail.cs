/*
 * Thumbnail described only by a MIME type and tagged "mime"; leaving out the argument uses
 * application/octet-stream, but an explicit null stays null.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class MimeThumbnail : Thumbnail
    {
        public const string DefaultMime = "application/octet-stream";

        public override string Type { get => "mime"; }
        public string MimeType { get; }

        public MimeThumbnail(string mimeType = DefaultMime)
        {
            MimeType = mimeType;
        }
    }
}
