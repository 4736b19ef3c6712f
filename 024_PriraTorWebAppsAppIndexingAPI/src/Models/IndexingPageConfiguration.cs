/*
 * Configuration of an indexing page: its identity, field definitions, capture settings and a
 * permission map.
 */
using System.Collections.Generic;
using System.Net.Mail;
using PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class IndexingPageConfiguration
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public FieldConfigurationBase[] Fields { get; set; }
        public CaptureConfiguration Capture { get; set; }
        /// <summary>
        /// Starts as an empty map, so a lookup on a new instance needs no null check; each key maps
        /// to a granted flag.
        /// </summary>
        public Dictionary<string, bool> Permissions { get; set; } = new Dictionary<string, bool>();
    }
}
