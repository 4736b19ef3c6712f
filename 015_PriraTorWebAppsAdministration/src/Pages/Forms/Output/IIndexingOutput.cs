/*
 * Describes a form output that sends items to the indexing queue given by Target, with CreateQueue
 * flagging whether to create that queue.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface IIndexingOutput : IOutput
    {
        QueueLookup Target {get; set;}
        
        bool CreateQueue { get; set; }
        
        IEnumerable<IOutputItem> Items { get; }
    }
}
