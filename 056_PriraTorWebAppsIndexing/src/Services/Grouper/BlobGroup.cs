/*
 * Holds blobs sharing a base name, with the group name and whether the grouper allows importing
 * them.
 */
using System.Collections.Generic;
using Azure.Storage.Blobs.Models;

namespace PriraTor.WebApps.Indexing.Services.Grouper
{
    public class BlobGroup : IBlobGroup
    {
        public bool CanImport { get; internal set; }
        
        public string Name { get; internal set; }
        
        public List<BlobItem> Blobs { get; set; }
    }
}
