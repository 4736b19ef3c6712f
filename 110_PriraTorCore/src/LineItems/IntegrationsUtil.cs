/*
 * Resolves the integration that supplies values for a grid output column and runs its browse or
 * list lookup. LoadOutputColumnIntegration picks the integration id from the column's alternate
 * source and finds the browse provider. LoadOutputColumnConnectionSettings picks the matching
 * connection settings. QueryOutputColumnIntegration combines both with the column's action
 * settings and calls the provider. The public methods wrap these to show a browse dialog for one
 * cell, fetch a value list, decide whether a cell offers a list or a browse, or flatten the action
 * settings into one string.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.LineItems;

public static class IntegrationsUtil
{
    private static bool LoadOutputColumnIntegration(
        IntegrationManager integrations,
        AppContext app_context,
        KfiConfiguration kfi,
        GridOutputColumnConfiguration output_column,
        IntegrationContext context,
        IIntegrationEvents integration_events,
        [NotNullWhen(true)] out IIntegrationWrapper? integration,
        [NotNullWhen(true)] out IIntegrationKfiBrowseProvider? browse_provider,
        ILogger logger)
    {
        var alternateSource = output_column.AlternateSource;
        var browse_action_id = output_column.ConnectorBrowseActionId;

        // Only the two EDRMS sources set an id; any other source leaves it empty, and the method
        // returns false with both outputs null.
        var integration_id = string.Empty;
        if (alternateSource == CellValueSources.DefaultEdrms)
        {
            integration_id = kfi.EdrmsIntegrationType;
        }
        else if (alternateSource == CellValueSources.SpecificEdrms)
        {
            integration_id = output_column.AlternativeEdrms;
        }

        // The literal "(none)", in any letter case, means no integration, and integrations failing
        // the KFI browsing filter are rejected before GetIntegration is called.
        if (!string.IsNullOrEmpty(integration_id)
            && !string.Equals(integration_id, "(none)", StringComparison.OrdinalIgnoreCase)
            && integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.SupportsKfiBrowsing))
        {
            integration = integrations.GetIntegration(app_context, integration_id,
                context, IntegrationFilters.SupportsKfiBrowsing, integration_events);
            // browse_action_id is passed by ref and may be rewritten by the lookup, but only this
            // local changes; the column configuration is not touched.
            browse_provider = IntegrationManager.GetActionProviderByName<IIntegrationKfiBrowseProvider>(
                integration.KfiBrowseProviders,
                ref browse_action_id,
                logger
                );

            // When no provider matches, this returns false even though integration has already
            // been set; callers use the outputs only on true.
            return browse_provider != null;
        }

        integration = null;
        browse_provider = null;

        return false;
    }

    private static IIntegrationSettings? LoadOutputColumnConnectionSettings(KfiConfiguration kfi, GridOutputColumnConfiguration output_column, IntegrationContext context, IIntegrationWrapper integration, IIntegrationKfiBrowseProvider browse_provider, ILogger logger)
    {
        var alternateSource = output_column.AlternateSource;

        // DefaultEdrms reuses the KFI's own connection settings, SpecificEdrms loads the settings
        // stored on the output column into the chosen integration, and other sources get null.
        if (alternateSource == CellValueSources.DefaultEdrms)
        {
            // Use Kfi (same integration) to find edrms class/sections
            return IntegrationManager.LoadKfiConnectionSettings(
                context,
                integration,
                kfi,
                logger,
                false); // isBrowsing
        }
        else if (alternateSource == CellValueSources.SpecificEdrms)
        {
            // Use settings from kfi configuration
            var connection_container = new ConnectionSettingsContainerBuilder().ForGridOutputColumn(output_column);

            return integration.LoadConnectionSettings(context, connection_container, false);
        }

        // connection settings optional, but shouldn't be for alternative integrations/profiles
        return null;
    }

    public static bool BrowseOutputColumnValue(
        AppContext app_context,
        IntegrationManager integrations,
        KfiConfiguration kfi,
        KfiFieldConfiguration field,
        GridOutputColumnConfiguration output_column,
        IntegrationContext context,
        IIntegrationEvents integration_events,
        PlaceholderReplacer placeholder_replacer,
        ref CellListItem selected_item,
        ref bool cancel_browse,
        ILogger logger)
    {
        // The current selection is passed as the only existing item. On acceptance, the first
        // returned item replaces it, and an empty result gives the default value.
        if (QueryOutputColumnIntegration(
            app_context,
            integrations,
            kfi,
            field,
            output_column,
            context,
            integration_events,
            placeholder_replacer,
            true,
            [selected_item],
            out var list_items,
            logger))
        {
            selected_item = list_items.FirstOrDefault();
        }
        else
        {
            // cancel_browse is only ever set here, never cleared, so a true value passed in makes
            // the result false even after an accepted browse.
            cancel_browse = true;
        }

        return !cancel_browse;
    }

    public static bool GetOutputColumnValueList(
        AppContext app_context,
        IntegrationManager integrations,
        KfiConfiguration kfi,
        KfiFieldConfiguration field,
        GridOutputColumnConfiguration output_column,
        IntegrationContext context,
        IIntegrationEvents integration_events,
        PlaceholderReplacer placeholder_replacer,
        out List<CellListItem> list_items,
        ILogger logger)
    {
        // Lookup mode shows no dialog and starts from no existing items, so the returned items are
        // whatever the provider places in the lists it is handed.
        return QueryOutputColumnIntegration(
            app_context,
            integrations,
            kfi,
            field,
            output_column,
            context,
            integration_events,
            placeholder_replacer,
            false,
            [],
            out list_items,
            logger);
    }

    private static bool QueryOutputColumnIntegration(
        AppContext app_context,
        IntegrationManager integrations,
        KfiConfiguration kfi,
        KfiFieldConfiguration field,
        GridOutputColumnConfiguration output_column,
        IntegrationContext context,
        IIntegrationEvents integration_events,
        PlaceholderReplacer placeholder_replacer,
        bool show_browse_dialog,
        IEnumerable<CellListItem> existing_items,
        out List<CellListItem> list_items,
        ILogger logger)
    {
        // Any exception from loading or from the provider is logged and ends in the same empty
        // list and false as a cancel, so list_items is always assigned.
        try
        {
            if (LoadOutputColumnIntegration(integrations, app_context, kfi, output_column,
                context, integration_events, out var integration, out var browse_provider, logger))
            {
                var connection_settings = LoadOutputColumnConnectionSettings(kfi, output_column, context, integration, browse_provider, logger);
                var action_container = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);

                var action_settings = browse_provider.LoadSettings(context,
                    action_container,
                    null,
                    false);

                // Whether the provider returns a hidden value alongside each shown value decides
                // if a second list is filled and paired by index.
                var returns_hidden_data = browse_provider.FieldReturnsHiddenData(context,
                    connection_settings,
                    action_settings);

                var existing_output_values = new List<string>(existing_items.Count());
                var existing_display_values = new List<string>(existing_items.Count());
                // Each item's DisplayValue goes into existing_output_values and, only with hidden
                // data, its OutputValue into existing_display_values, so the two lists line up by
                // index.
                foreach (var item in existing_items)
                {
                    existing_output_values.Add(item.DisplayValue);

                    if (returns_hidden_data)
                    {
                        existing_display_values.Add(item.OutputValue);
                    }
                }

                string method_name;
                IntegrationActionResult action_result;
                string description;
                // The async provider calls are blocked on synchronously with no cancellation;
                // method_name only labels the log messages.
                if (show_browse_dialog)
                {
                    method_name = "browse";

                    (action_result, description) = browse_provider.ShowBrowseDialogAsync(context,
                        connection_settings,
                        action_settings,
                        placeholder_replacer,
                        existing_output_values,
                        existing_display_values,
                        CancellationToken.None)
                        .GetAwaiter()
                        .GetResult();
                }
                else
                {
                    method_name = "lookup";

                    (action_result, description) = browse_provider.GetListValuesAsync(context,
                        connection_settings,
                        action_settings,
                        placeholder_replacer,
                        existing_output_values,
                        existing_display_values,
                        CancellationToken.None)
                        .GetAwaiter()
                        .GetResult();
                }

                if (action_result == IntegrationActionResult.UserAccepted)
                {
                    // Results are read back from the same two lists handed to the provider. The
                    // count follows existing_output_values, and a missing paired entry becomes an
                    // empty string.
                    list_items = new List<CellListItem>(existing_output_values.Count);

                    for (int i = 0; i < existing_output_values.Count; i++)
                    {
                        if (returns_hidden_data)
                        {
                            list_items.Add(new CellListItem(
                                existing_output_values[i],
                                existing_display_values.ElementAtOrDefault(i) ?? string.Empty));
                        }
                        else
                        {
                            list_items.Add(new CellListItem(existing_output_values[i]));
                        }
                    }

                    return true;
                }
                else if (action_result == IntegrationActionResult.UserCancelled)
                {
                    logger.LogInformation("User cancelled " + method_name);
                }
                else if (action_result == IntegrationActionResult.Error)
                {
                    logger.LogWarning("Integration " + method_name + " failed - " + description);
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        list_items = new List<CellListItem>(0);

        return false;
    }

    public static CellSearchType OutputColumnIntegrationSearchType(
        AppContext app_context,
        IntegrationManager integrations,
        IIntegrationEvents integration_events,
        KfiConfiguration kfi,
        KfiFieldConfiguration field,
        GridOutputColumnConfiguration? output_column,
        PlaceholderReplacer placeholder_replacer,
        IWrappedWindowReference window_reference,
        IItemProgressFactory item_progress_factory,
        ILogger logger)
    {
        // No column means no search. Columns whose source is not an EDRMS, or whose integration or
        // provider can't be loaded, fall back to Browse.
        if (output_column == null)
        {
            return CellSearchType.None;
        }

        var alternateSource = output_column.AlternateSource;

        if (alternateSource == CellValueSources.DefaultEdrms
            || alternateSource == CellValueSources.SpecificEdrms)
        {
            // The context carries the column's plugin system properties as ad hoc settings before
            // the integration is loaded.
            var context = new IntegrationContext(app_context, window_reference, item_progress_factory, placeholder_replacer, false);
            context.PluginAdhocSettings = output_column.PluginSettings.SystemProperties;

            if (LoadOutputColumnIntegration(integrations, app_context, kfi, output_column,
                context, integration_events, out var integration, out var browse_provider, logger))
            {
                var connection_settings = LoadOutputColumnConnectionSettings(kfi, output_column, context, integration, browse_provider, logger);
                var action_container = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);

                var action_settings = browse_provider.LoadSettings(context,
                    action_container,
                    null,
                    false);

                var browse_type = browse_provider.GetKfiBrowseType(context,
                    connection_settings,
                    action_settings);

                // The browse type is tested as a flag set, so any value that includes SimpleList
                // gives a List cell, even alongside other flags.
                if ((browse_type & FieldBrowseTypes.SimpleList) != 0)
                {
                    return CellSearchType.List;
                }
                else
                {
                    return CellSearchType.Browse;
                }
            }
        }

        return CellSearchType.Browse;
    }

    public static string GetOutputColumnCombinedBrowseSettings(
        AppContext app_context,
        IntegrationManager integrations,
        IIntegrationEvents integration_events,
        KfiConfiguration kfi,
        KfiFieldConfiguration field,
        GridOutputColumnConfiguration? output_column,
        PlaceholderReplacer placeholder_replacer,
        IWrappedWindowReference window_reference,
        IItemProgressFactory item_progress_factory,
        ILogger logger)
    {
        if (output_column == null)
        {
            return string.Empty;
        }

        // There is no source check here: for non-EDRMS sources LoadOutputColumnIntegration finds
        // no id, and the result is empty.
        var context = new IntegrationContext(app_context, window_reference, item_progress_factory, placeholder_replacer, false);
        context.PluginAdhocSettings = output_column.PluginSettings.SystemProperties;

        if (output_column != null
            && LoadOutputColumnIntegration(integrations, app_context, kfi, output_column,
                context, integration_events, out var integration, out var browse_provider, logger))
        {
            var action_container = new ActionSettingsContainerBuilder().ForGridOutputColumn(output_column);

            var action_settings = browse_provider.LoadSettings(context,
                action_container,
                null,
                false);

            // Values are joined with single spaces and null values count as empty, e.g. "A", null
            // and "B" give "A  B" with two spaces.
            return string.Join(" ", action_settings.Select(p => p.Value ?? string.Empty));
        }

        return string.Empty;
    }
}
