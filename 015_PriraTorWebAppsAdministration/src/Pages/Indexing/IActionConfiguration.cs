/*
 * Configures one indexing action, identified by its Guid and alias: the processor stages it runs,
 * the front-end dialogs it shows, how its button looks, and the visibility rules that decide where
 * it appears. RemoveTemporaryNotes, RequireValidation, BulkAction and Redirect can be set, while
 * the other members are read-only.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IActionConfiguration
    {
        Guid Id { get; }

        string Name { get; }
        string Alias { get; }
        bool Enabled { get; }
        bool Hidden { get; }

        IEnumerable<IProcessorStage> Stages { get; }
        IEnumerable<IFrontEnd> Frontends { get; }
        
        IActionDisplay Display { get; }

        bool AutomaticallyFault { get; }
        bool RunPreProcessors { get; }
        
        bool RemoveTemporaryNotes { get; set; }
        
        bool RequireValidation { get; set; }
        
        bool BulkAction { get; set; }

        IEnumerable<IVisibilityRule> Visibilities { get; }
        
        ActionRedirect Redirect { get; set; }
    }
}
