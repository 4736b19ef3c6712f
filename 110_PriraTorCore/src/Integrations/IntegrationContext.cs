/*
 * Carries what an integration run needs from its caller: the application context, owner window,
 * progress factory, placeholder replacer, and whether the run is routing. All constructors chain
 * to the first one, which is the only place nulls are rejected.
 */
using PriraTor.Collections;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Placeholders;

using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Integrations;

public class IntegrationContext
{
    public IntegrationContext(
        AppContext app_context,
        IWrappedWindowReference owner_window,
        IItemProgressFactory item_progress_factory,
        PlaceholderReplacer placeholder_replacer,
        bool is_routing)
    {
        // Only app_context and item_progress_factory are required; a null owner window or
        // placeholder replacer is stored as is. The property setters make no checks, so later
        // assignments can still set any of these to null.
        AppContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        OwnerWindow = owner_window;
        ItemProgressFactory = item_progress_factory ?? throw new ArgumentNullException(nameof(item_progress_factory));
        PlaceholderReplacer = placeholder_replacer;
        IsRouting = is_routing;
    }

    /// <summary>A context outside routing (the desktop client's jobs, KFI and editors).</summary>
    public IntegrationContext(
        AppContext app_context,
        IWrappedWindowReference owner_window,
        IItemProgressFactory item_progress_factory,
        PlaceholderReplacer placeholder_replacer)
        : this(app_context, owner_window, item_progress_factory, placeholder_replacer, false)
    {
    }

    /// <summary>
    /// The named form the query editors use: a context outside routing that may skip the connector handshake.
    /// </summary>
    public IntegrationContext(
        AppContext app_context,
        IWrappedWindowReference owner_window,
        IItemProgressFactory item_progress_factory,
        PlaceholderReplacer placeholder_replacer,
        bool? skipHandshake)
        : this(app_context, owner_window, item_progress_factory, placeholder_replacer, false)
    {
        // A null skipHandshake counts as false, the same as an explicit false, and this form
        // always sets IsRouting to false.
        SkipHandshake = skipHandshake == true;
    }

    /// <summary>True when the connector is used without its sign-in handshake first.</summary>
    public bool SkipHandshake { get; set; }

    public AppContext AppContext { get; set; }

    public IWrappedWindowReference OwnerWindow { get; set; }

    public IItemProgressFactory ItemProgressFactory { get; set; }

    public PlaceholderReplacer PlaceholderReplacer { get; set; }

    public bool IsRouting { get; set; }

    /// <summary>
    /// No constructor sets it, so it stays null until a caller assigns it.
    /// </summary>
    public InvariantCaseInsensitiveDictionary<string> PluginAdhocSettings { get; set; }
}
