using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Routing.Logging;
using PriraTor.Kfis.Session;
using PriraTor.Routing.Metrics;

namespace PriraTor.Core.Routing.Contexts;

/// <summary>
/// Contains shared state used during the processing of documents by a route. This information is populated at the
/// start of processing for a particular document, or batch, and is referenced by route processing steps.
/// </summary>
public class RouteContext
{
    /// <summary>
    /// Required members must be set at construction; the nullable ones are filled in per processing
    /// stage.
    /// </summary>
    public required RouteConfiguration Route { get; init; }

    public required RouteMetrics Metrics { get; init; }

    /// <summary>
    /// Gets the context for the current batch. May be null depending on the current processing stage.
    /// </summary>
    public BatchContext? BatchContext { get; set; }

    /// <summary>
    /// Gets the context for the current import folder. May be null depending on the current processing stage.
    /// </summary>
    public ImportFolderContext? ImportFolderContext { get; set; }

    public required IItemProgressFactory ItemProgressFactory { get; init; }

    /// <summary>
    /// Not marked required, so it can be left null when the context is created.
    /// </summary>
    internal IEventNotifier EventNotifier { get; init; }

    /// <summary>
    /// Gets the collection of KFI sessions initialised from the route configuration.
    /// </summary>
    public KfiSessions? KfiSessions { get; init; }

    public required AuditLogger AuditLogger { get; init; }
    
    
    public required ErrorsFolderPath ErrorsFolderPath { get; init; }

    public required ErrorLogger ErrorLogger { get; init; }

    /// <summary>
    /// Settable because the counter may be attached or replaced while the route runs.
    /// </summary>
    public OICounter? ConsecutiveErrorCounter { get; set; }
}
