/*
 * Lists the custom attribute definitions of one cabinet for a search action. The only setting is
 * the cabinet, chosen through a cabinet browse window, and any exception raised while browsing is
 * logged as a warning and reported to the user rather than propagated. LookupItems resolves
 * placeholders in the cabinet id, fetches that cabinet's full attribute list and filters it with
 * the query's evaluator. Items are treated as CustomAttributeDefinition, shown by Name and stored
 * by Id.
 */
using PriraTor.Connectors.NetDocuments.UI;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.Common.Search;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.NetDocuments.Client.Actions;

internal class SearchCabinetCustomAttributes : ISearchHandler
{
    private const string ROOT_CABINET = "RootCabinet";

    public void AppendSettingDefinitions(ISettings action_settings)
    {
        action_settings.AddBrowseSetting(ROOT_CABINET, "Cabinet", "Select the Cabinet to search for Custom Attributes", ConnectorBrowseButtons.None, ConnectorEditModes.Default);
    }

    public void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e, NetDocumentsClient client)
    {
        {

            // Failures while loading settings or showing the window are caught here, so the browse
            // event ends normally and the setting keeps its value.
            try
            {
                if (e.CurrentSetting.Id == ROOT_CABINET)
                {
                    var settings = LoadKfiSearchCabinetCustomAttributesSettings(e.Context, e.ActionSettings);
                    var window = new NetDocumentsBrowseWindowMediator(e.Context.Logger, client, [BrowseTypes.CABINET]);


                    // The window opens on the current, placeholder-resolved cabinet id; a null
                    // selection leaves the value unchanged.
                    var selected_value = DialogUtil.ShowBrowseWindowForId(e.Context, window, settings.RootCabinet);
                    if (selected_value != null)
                    {
                        e.NewValue = selected_value;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.Message);
                e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
            }
        }

    }

    /// <summary>
    /// The value is resolved with ReplacePlaceholders, so a cabinet given as a placeholder is used
    /// only in its expanded form.
    /// </summary>
    private KfiSearchCabinetCustomAttributesSettings LoadKfiSearchCabinetCustomAttributesSettings(IContext context, ISettings action_settings)
    {
        return new KfiSearchCabinetCustomAttributesSettings()
        {
            RootCabinet = context.ReplacePlaceholders(action_settings[ROOT_CABINET].Value),
        };
    }

    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchCabinetCustomAttributesViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, NetDocumentsClient client, KfiSearchSettings search_settings, ISettings action_settings, SearchExpression query)
    {
        var settings = LoadKfiSearchCabinetCustomAttributesSettings(context, action_settings);
        // A cabinet id that is empty after substitution stops the lookup before any client call.
        if (string.IsNullOrEmpty(settings.RootCabinet))
        {
            throw new Exception("A valid Cabinet ID is required to perform this operation");
        }

        // The query is not sent to the server; the whole attribute list of the cabinet is fetched.
        var result = await client.CabinetCustomAttributesGetAsync(settings.RootCabinet).ConfigureAwait(false);
        // A cancelled call does not throw; it carries on with whatever result.Value holds,
        // and yields no items when there is none.
        if (!result.Success && !result.Cancelled)
        {
            throw new Exception(result.ErrorMessage);
        }

        if (result.Value == null)
        {
            return Enumerable.Empty<object>();
        }

        // Without a query or evaluator, every definition returned for the cabinet is listed;
        // otherwise only those the evaluator accepts are kept.
        return query?.Evaluator == null ? result.Value : result.Value.Where(query.Evaluator);
    }

    public string DisplayFormatDefault => "{Name}";

    public string HiddenValueDefault => "{Id}";

    public Type PrimaryAndFallbackSearchType => typeof(CustomAttributeDefinition);
    
    public Type DisplayAndHiddenSearchType => typeof(CustomAttributeDefinition);
}



internal record KfiSearchCabinetCustomAttributesSettings
{
    public string RootCabinet { get; init; }
}
