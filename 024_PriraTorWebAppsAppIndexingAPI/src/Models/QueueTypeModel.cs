/*
 * A queue type's id, name, type string and whether it is the default.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class QueueTypeModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool Default { get; set; }
    }
}
