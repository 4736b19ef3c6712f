/*
 * Base for search subjects; each subclass fixes Type, such as "page" or "queue", alongside a
 * shared id and name.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public abstract class SearchSubject
    {
        public abstract string Type { get; }

        public string Id { get; set; }
        public string Name { get; set; }
    }
}
