/*
 * Lets an action pick cabinet containers (workspaces or folders) that match up to two custom
 * attribute key and value pairs. AppendSettingDefinitions registers six settings, and
 * LoadKfiSearchWorkspaceSettings reads them back with placeholders resolved for both browsing and
 * searching. OnSettingBrowsing handles two kinds of setting: the cabinet setting opens a cabinet
 * browse window, and the two key settings open a profile attribute search scoped to the cabinet's
 * repository. LookupItems passes the resolved settings, plus an optional name taken from the
 * query, to the client container search and then filters the results with the query's evaluator.
 * Results are treated as WorkspaceModel, shown by attribute name and stored by attribute id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.NetDocuments.UI;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.NetDocuments.Client.Actions;

internal class SearchCabinetContainers : ISearchHandler
{
    /// <summary>
    /// These ids are shared by the definitions, the browse handler and the loader, which reads
    /// values back through the action_settings indexer, so all uses of an id must stay identical.
    /// </summary>
    private const string ROOT_CABINET = "RootCabinet";
    private const string SEARCH_TYPE = "SearchType";
    private const string CUSTOM_KEY1 = "CustomKey1";
    private const string CUSTOM1 = "Custom1";
    private const string CUSTOM_KEY2 = "CustomKey2";
    private const string CUSTOM2 = "Custom2";

    public void AppendSettingDefinitions(ISettings action_settings)
    {
        action_settings.AddBrowseSetting(ROOT_CABINET, "Cabinet", "Select the Cabinet to search for Custom Attributes", ConnectorBrowseButtons.None, ConnectorEditModes.Default);
        // The list is non-editable and defaults to "Workspaces"; the loader turns the chosen text
        // back into a ContainerSearchOption with ContainerSearchOptionMapper.FromString.
        action_settings.AddListSetting(SEARCH_TYPE, "Search Type", "Select the search type for either searching Workspaces or Folders", ConnectorEditModes.NonEditable, "Workspaces", ContainerSearchOptionMapper.SEARCH_OPTIONS);
        // Each key is a browse setting paired with a free-text value setting; only the key is
        // filled through the browse path below.
        action_settings.AddBrowseSetting(CUSTOM_KEY1, "Custom key 1", "The Custom Key 1.", ConnectorBrowseButtons.None, ConnectorEditModes.Default, "1");
        action_settings.AddTextSetting(CUSTOM1, "Custom 1", "The Custom 1.", ConnectorTextBoxValidations.None);
        action_settings.AddBrowseSetting(CUSTOM_KEY2, "Custom key 2", "The Custom Key 2.", ConnectorBrowseButtons.None, ConnectorEditModes.Default, "2");
        action_settings.AddTextSetting(CUSTOM2, "Custom 2", "The Custom 2.", ConnectorTextBoxValidations.None);
    }

    public void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e, NetDocumentsClient client)
    {
        var setting_id = e.CurrentSetting.Id;
        if (setting_id == ROOT_CABINET)
        {
            // Settings are reloaded on each browse, so the window opens on the current,
            // placeholder-resolved cabinet id.
            var settings = LoadKfiSearchWorkspaceSettings(e.Context, e.ActionSettings);
            var window = new NetDocumentsBrowseWindowMediator(e.Context.Logger, client, [BrowseTypes.CABINET]);

            var selected_value = DialogUtil.ShowBrowseWindowForId(e.Context, window, settings.RootCabinet);
            // A null selection leaves the setting's existing value untouched.
            if (selected_value != null)
            {
                e.NewValue = selected_value;
            }
        }

        else if (setting_id == CUSTOM_KEY1 || setting_id == CUSTOM_KEY2)
        {
            var settings = LoadKfiSearchWorkspaceSettings(e.Context, e.ActionSettings);
            // The handler returns void, so it blocks on the async call; if the cabinet lookup
            // fails, browsing is cancelled without a message.
            var cabinet_info = client.CabinetInfoGetAsync(settings.RootCabinet).GetAwaiter().GetResult();
            if (!cabinet_info.Success)
            {
                e.Cancel = true;
                return;
            }

            // A successful call with a null Value leaves RootRepository null.
            var profile = new KfiSearchRepositoryProfileAttributesSettings()
            {
                RootRepository = cabinet_info.Value?.RepositoryId
            };
            var search_attribute = new SearchRepositoryProfileAttributes() { Profile = profile };
            var view_model = search_attribute.GenerateSearchViewModel();
            view_model.AllowRefresh = false;
            var search_settings = Search.LoadKfiSearchSettings(e.Context, e.ActionSettings);
            
            var result = Search.ShowSearchForm(e.Context, client, search_settings, e.ActionSettings, view_model, search_attribute, out var selected_objects);
            if (result == ActionResult.Success)
            {
                // Only the first selected object is used; any selection that is not a
                // ProfileAttributeModel makes Cast throw.
                var profile_attribute = selected_objects.Cast<ProfileAttributeModel>().FirstOrDefault();

                if (profile_attribute is not null)
                {
                    // The selected id is passed through TranslateCustomAttributeIdV2ToV1 before it
                    // is stored as the setting value.
                    e.NewValue = CommonFunctions.TranslateCustomAttributeIdV2ToV1(profile_attribute.Id);
                }
            }
        }
    }

    /// <summary>
    /// Every value is passed through ReplacePlaceholders, so the search always sees resolved text
    /// rather than raw setting input.
    /// </summary>
    private SearchCabinetContainerSettings LoadKfiSearchWorkspaceSettings(IContext context, ISettings action_settings)
    {
        return new SearchCabinetContainerSettings
        {
            RootCabinet = context.ReplacePlaceholders(action_settings[ROOT_CABINET].Value),
            SearchType = ContainerSearchOptionMapper.FromString(context.ReplacePlaceholders(action_settings[SEARCH_TYPE].Value)),
            CustomKey1 = context.ReplacePlaceholders(action_settings[CUSTOM_KEY1].Value),
            Custom1 = context.ReplacePlaceholders(action_settings[CUSTOM1].Value),
            CustomKey2 = context.ReplacePlaceholders(action_settings[CUSTOM_KEY2].Value),
            Custom2 = context.ReplacePlaceholders(action_settings[CUSTOM2].Value)
        };
    }

    public SearchWindowViewModel GenerateSearchViewModel()
    {
        return new SearchWorkspacesViemModel();
    }

    public async Task<IEnumerable<object>> LookupItems(IContext context, NetDocumentsClient client, KfiSearchSettings search_settings, ISettings action_settings, SearchExpression query)
    {
        var settings = LoadKfiSearchWorkspaceSettings(context, action_settings);
        // An empty result after placeholder substitution stops the search before any client call.
        if (string.IsNullOrEmpty(settings.RootCabinet))
        {
            throw new Exception("A valid Cabinet ID is required to perform this operation");
        }

        string custom_attribute_name = null;
        if (query != null)
        {
            // Only the first SearchStatement whose Field is exactly "Attributes.Name" is sent to
            // the server. For example, a query holding Field "Attributes.Name" with Value "Matter"
            // sends "Matter", and a query without such a statement sends null.
            custom_attribute_name = query.Where(x => x is SearchStatement).Cast<SearchStatement>().FirstOrDefault(x => x.Field == "Attributes.Name")?.Value;
        }

        var result = await client.SearchCabinetContainersAsync(settings.RootCabinet, settings.CustomKey1, settings.Custom1, settings.CustomKey2, settings.Custom2, settings.SearchType, custom_attribute_name).ConfigureAwait(false);
        // A cancelled result does not throw; it falls through to the null check and the filter.
        if (!result.Success && !result.Cancelled)
        {
            throw new Exception(result.ErrorMessage);
        }

        if (result.Value == null)
        {
            return Enumerable.Empty<object>();
        }

        IEnumerable<object> value = result.Value;
        // The evaluator is applied on the client after the server search, so other statements in
        // the query still narrow the results here.
        if (query?.Evaluator != null)
        {
            value = result.Value.Where(query?.Evaluator);
        }
        return value;
    }

    /// <summary>
    /// Both templates are paths into the item's Attributes, so display and stored values come from
    /// the same attribute object.
    /// </summary>
    public string DisplayFormatDefault => "{Attributes/Name}";

    public string HiddenValueDefault => "{Attributes/Id}";

    public Type PrimaryAndFallbackSearchType => typeof(WorkspaceModel);
    
    public Type DisplayAndHiddenSearchType => typeof(WorkspaceModel);
}


internal record SearchCabinetContainerSettings
{
    public string RootCabinet { get; init; }
    public ContainerSearchOption SearchType { get; init; }
    public string CustomKey1 { get; init; }
    public string Custom1 { get; init; }
    public string CustomKey2 { get; init; }
    public string Custom2 { get; init; }
}
