/*
 * Image thumbnail tagged "image" whose Id is the item's Guid in its default hyphenated
 * 36-character text form, with an optional fallback thumbnail.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class PreviewThumbnail : Thumbnail
    {
        public PreviewThumbnail(Guid itemId)
        {
            this.Id = itemId.ToString();
        }

        public string Id { get;  }
        public override string Type { get => "image"; }
        public Thumbnail Fallback { get; set; }
    }
}
