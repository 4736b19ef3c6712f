/*
 * A named group of Azure blob items with a CanImport flag; the blob list is settable.
 */
using System.Collections.Generic;
using Azure.Storage.Blobs.Models;

namespace PriraTor.WebApps.Indexing.Services.Grouper;

public interface IBlobGroup
{
    bool CanImport { get; }

    List<BlobItem> Blobs { get; set; }

    string Name { get; }
}
