/*
 * Type, name and id of a page, all strings.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class PageSummary
    {
        public string Type {get;set;}
        public string Name { get; set; }
        public string Id { get; set; }

    }
}
