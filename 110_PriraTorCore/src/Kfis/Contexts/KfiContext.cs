/*
 * Holds what one KFI run shares: configuration, session, batch and document summaries, optional UI
 * and integration services, and a mutable KfiState. FromKfi creates the state with one GroupState
 * per OMR group and one FieldState per configured field, then pairs each field's configuration
 * with its state by index in Fields, so Fields and State.Fields line up. Reset clears the run
 * flags and nulls Fields and State.ZonalPages, and RebuildFields later re-pairs fields with the
 * existing states. Dispose releases the field states.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.Services;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Core.LineItems;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Settings;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Relationships;
using PriraTor.Kfis.Session;
using PriraTor.Kfis.ViewManagers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Contexts;

// NOTE: Do as little as possible here. This is a DI injected class. Do all "fancy" init stuff else where.
public class KfiContext : IKfiContext, IDisposable
{
    /// <summary>
    /// Only the globals service comes through the constructor; the required members are set by
    /// object initialiser, and each instance gets a new Guid as its Id.
    /// </summary>
    public KfiContext(IKfiGlobalsService globals_service)
    {
        GlobalVariables = globals_service;
        Id = Guid.NewGuid();
    }

    public Guid Id { get; }

    [MaybeNull] public IKfiUserAction UserAction { get; set; }
    public required KfiConfiguration KfiConfiguration { get; set; }

    public required IKfiSession Session { get; init; }

    public required IWrappedWindowReference OwnerWindow { get; init; }

    public IKfiViewManager? ViewManager { get; set; }

    public IKfiFieldViewManager? FieldViewManager { get; set; }
    
    public IKfiGlobalsService GlobalVariables { get; init; }

    public IOdbcImageViewer? OdbcImageViewer { get; set; }

    public IIntegrationEvents? IntegrationEvents { get; set; }
    
    public ConnectorUIContext? ConnectorUIContext { get; set; }
    
    public ConnectorActionExecutorFactory? ConnectorActionExecutorFactory { get; set; }

    public IKfiUserPrompts? UserPrompts { get; set; }

    public required IBatchSummary BatchSummary { get; init; }
    
    public ISpellCheckerPrompt? SpellCheckerPrompt { get; set; }

    public ILineItemsProcessingDialog? LineItemsProcessingDialog { get; set; }
    
    public IWindowTitleQueryService? WindowTitleQueryService { get; set; }
    
    public Abstractions.Progress.IItemProgressFactory? ItemProgressFactory { get; set; }

    public GridProfileManagerFactory? GridProfileManagerFactory { get; set; }

    public DiscoveryProfileRepositoryFactory? DiscoveryProfileRepositoryFactory { get; set; }

    public required IDocumentSummary DocumentSummary { get; set; }
    public required JobOrRoute JobOrRoute { get; init; }
    /// <summary>
    /// Declared non-null but holds null until FromKfi or RebuildFields assigns it, and Reset sets
    /// it back to null.
    /// </summary>
    public IReadOnlyList<IKfiFieldContext> Fields { get; private set; } = null!;
    /// <summary>
    /// Reads through State on each access, so it always reflects the current State.Groups.
    /// </summary>
    public IReadOnlyList<GroupState> Groups => State.Groups;
    public required KfiState State { get; init; }
    
    /// <summary>
    /// Indicates that the KFI is part of a multi-stage routing job.
    /// !!! You should avoid setting this manually. It is set by the controller !!!
    /// </summary>
    public bool IsRouting { get; set; } = false;
    
    /// <summary>
    /// Used to notify the PriraTor server of any errors and informational messages that need to be conveyed
    /// </summary>
    public IEventNotifier? EventNotifier { get; set; }

    public required DependencyGraph DependencyGraph { get; set; }

    /// <summary>
    /// The value -1 means there is no current field; FromKfi moves it to 0 when at least one field
    /// exists.
    /// </summary>
    public int CurrentFieldIndex { get; set; } = -1;

    public static KfiContext FromKfi(
        KfiConfiguration kfi,
        IBatchSummary batch_summary,
        IDocumentSummary document_summary,
        IKfiSession kfi_session,
        IKfiGlobalsService global_variables,
        IntegrationManager integration_manager,
        DependencyGraphManager dependency_graph_manager,
        IWrappedWindowReference window_reference,
        // The owner window is not read here; as object, routing on a server without the WPF
        // assemblies can call this (a System.Windows.Window is still passed by the desktop).
        object wpf_owner_window,
        JobOrRoute job_or_route,
        ILogger logger)
    {
        // One group state per OMR group, so three groups give indexes 0, 1 and 2 with names from
        // GroupNameOrDefault; every field gets a fresh FieldState and ZonalPages starts empty.
        var state = new KfiState
        {
            Groups = Enumerable.Range(0, kfi.OmrGroups.Count)
                .Select(i => new GroupState
                {
                    Index = i,
                    Name = kfi.GroupNameOrDefault(i)
                }).ToList(),
             
            Fields = kfi.Fields.Select((field, index) => new FieldState())
                .ToList(),
            ZonalPages = []
        };
        // Each FieldSettingsAndState receives the same state.Fields entry at its index, so the
        // field views and State share those objects; the dependency graph comes from GetOrAdd for
        // this KFI and the integration manager's connectors.
        var kfi_context = new KfiContext(global_variables)
        {
            JobOrRoute = job_or_route,
            KfiConfiguration = kfi,
            Session = kfi_session,
            State = state,
            BatchSummary = batch_summary,
            DocumentSummary = document_summary,
            Fields = kfi.Fields
                .Select((field, index) => 
                    new FieldSettingsAndState(index, field, state.Fields[index])).ToList(),
            
            DependencyGraph = dependency_graph_manager.GetOrAdd(kfi, integration_manager.Connectors, logger),
            OwnerWindow = window_reference,

        };

        if (kfi_context.Fields.Any())
        {
            kfi_context.CurrentFieldIndex = 0;
        }

        return kfi_context;
    }

    /// <summary>
    /// Pairs each configured field with State.Fields at the same index, so the configuration must
    /// not have more fields than State.Fields or the indexing fails.
    /// </summary>
    public void RebuildFields(KfiConfiguration kfi)
    {
        Fields = kfi.Fields
                .Select((field, index) => 
                    new FieldSettingsAndState(index, field,  State.Fields[index]))
                .ToList();
    }

    /// <summary>
    /// CurrentFieldIndex, group states and field states are left as they are.
    /// </summary>
    public void Reset()
    {
        State.IsAborted = false;
        State.IsCompleted = false;
        State.IsInitialised = false;
        IsRouting = false;
        
        // Enforce rebuilding of fields
        Fields = null!;

        // Enforce the recreation of header zone boundaries
        State.ZonalPages = null!;
    }

    #region IDisposable
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Disposes each field state only when disposing is true, while IsDisposed is set in both
    /// cases; ToList copies the states before ForEach, and ?. skips a null State or Fields.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            State?.Fields?.ToList()
                .ForEach(f => f.Dispose())
                ;
        }

        IsDisposed = true;
    }

    public void Dispose() => Dispose(true);
    #endregion
}
