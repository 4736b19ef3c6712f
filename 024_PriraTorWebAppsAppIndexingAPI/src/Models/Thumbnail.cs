/*
 * Base for thumbnails; each subclass returns a fixed Type string.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public abstract class Thumbnail
    {
        public abstract string Type { get; }
    }
}
