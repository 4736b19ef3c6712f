/*
 * Describes a form output that writes items under a path in an Azure Blob Storage container,
 * reached through an external connection named by its Guid.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface IAzureBlobStorageOutput : IOutput
    {
        string Path { get; }
        
        IEnumerable<IOutputItem> Items { get; }
        
        public Guid ExternalConnectionId {get; set;}
        public string Container { get; set; }
    }
}
