/*
 * Plain data holder pairing a Guid identifier with an alias, a name and a page identifier.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Indexing
{
    public class ActionModel
    {
        public Guid Id { get; set; }
        public string Alias { get; set; }
        public string Name { get; set; }
        public string PageId { get; set; }
    }
}
