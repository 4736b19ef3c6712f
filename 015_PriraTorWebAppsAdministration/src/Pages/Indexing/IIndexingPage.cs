/*
 * Describes an indexing page: the queue types it serves, the fields it lays out in ColumnCount
 * columns, the actions users run, and the pre-processors, imports and scan profiles that feed it.
 * It also holds its group, metadata path, display, notifications, capture and transform settings,
 * and RequireImportMetadata flags whether imports must carry metadata.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IIndexingPage : IPage
    {
        IEnumerable<IQueueType> QueueTypes { get; }
        IEnumerable<Field> Fields { get; }

        int ColumnCount { get; }

        IEnumerable<IActionConfiguration> Actions { get; }
        IEnumerable<IPreProcessorStage> PreProcessors { get; }

        IEnumerable<IImportConfiguration> Imports { get; }
        
        IPageGroup Group { get; }

        string MetadataPath { get; }

        bool RequireImportMetadata { get; }

        IEnumerable<Guid> ScanProfiles { get; }
        
        IDisplayConfiguration Display { get; }
        
        INotificaitons Notifications { get; }
        
        ICapture Capture { get; }
        
        IDocumentTransform Transform { get; }
    }
}
