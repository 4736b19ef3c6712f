using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.NetDocuments.UI;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.NetDocuments.Client.Actions
{
    /// <summary>
    /// Search Handler for listing all Profile Attributes of a Repository
    /// </summary>
    internal class SearchRepositoryProfileAttributes : ISearchHandler
    {
        /// <summary>
        /// Setting id shared by name with the custom attribute handler's repository setting.
        /// </summary>
        private const string ROOT_REPOSITORY = "RootRepository";

        /// <summary>
        /// Result items are ProfileAttributeModel, so the defaults name its Name and Id members;
        /// the custom attribute handler stores the Id when this handler is used from its attribute
        /// browse.
        /// </summary>
        public string DisplayFormatDefault { get; } = "{Name}";
        public string HiddenValueDefault { get; } = "{Id}";
        public Type PrimaryAndFallbackSearchType { get; } = typeof(ProfileAttributeModel);
        public Type DisplayAndHiddenSearchType { get; } = typeof(ProfileAttributeModel);

        /// <summary>
        /// The repository to search when it does not come from the action's settings, as in the
        /// cabinet containers' custom key browse, which takes it from the chosen cabinet.
        /// </summary>
        internal KfiSearchRepositoryProfileAttributesSettings Profile { get; init; }

        /// <summary>
        /// This method adds settings defined in this search handler to the Action
        /// </summary>
        /// <param name="action_settings"></param>
        public void AppendSettingDefinitions(ISettings action_settings)
        {
            action_settings.AddBrowseSetting(ROOT_REPOSITORY,
                            displayLabel: "Repository",
                            helpLabel: "Select the Repository to search for Custom Attributes",
                            buttons: ConnectorBrowseButtons.NoButtons);
        }

        /// <summary>
        /// Called by ViewModel when settings window browse action clicked
        /// </summary>
        public void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e, NetDocumentsClient client)
        {
            // Change browse action based on browse action source
            if (e.CurrentSetting.Id == ROOT_REPOSITORY)
            {
                // Placeholders are resolved so the browse dialog opens on the repository currently
                // configured.
                var currentSettings = LoadKfiSearchRepositoryProfileAttributesSettings(e.Context, e.ActionSettings);
                var browseMediator = new NetDocumentsBrowseWindowMediator(e.Context.Logger, client, BrowseTypes.REPOSITORY);
                // A non-string result, such as a cancelled dialog, leaves the setting unchanged.
                if (DialogUtil.ShowBrowseWindowForId(e.Context, browseMediator, browseId: currentSettings.RootRepository, treeId: null) is string browseResult)
                {
                    e.NewValue = browseResult;
                }
            }
        }

        private KfiSearchRepositoryProfileAttributesSettings LoadKfiSearchRepositoryProfileAttributesSettings(IContext context, ISettings action_settings)
        {
            return new KfiSearchRepositoryProfileAttributesSettings
            {
                RootRepository = context.ReplacePlaceholders(action_settings[ROOT_REPOSITORY].Value),
            };
        }

        /// <summary>
        /// Create the Search View Model
        /// </summary>
        /// <returns></returns>
        public SearchWindowViewModel GenerateSearchViewModel()
        {
            // Also used by the custom attribute handler's attribute browse, so changes here alter
            // that dialog too.
            return new SearchRepositoryProfileAttributesViemModel();
        }

        /// <summary>
        /// Retrieve items from NetDocuments / Cabinet
        /// </summary>
        public async Task<IEnumerable<object>> LookupItems(IContext context, NetDocumentsClient client, KfiSearchSettings search_settings, ISettings action_settings, SearchExpression query)
        {
            // load search settings
            var loaded_settings = Profile ?? LoadKfiSearchRepositoryProfileAttributesSettings(context, action_settings);

            // perform checks on data provided
            if (string.IsNullOrEmpty(loaded_settings.RootRepository))
            {
                // Checked after placeholder substitution, so a placeholder resolving to empty also
                // fails.
                throw new Exception("A valid Repository ID is required to perform this operation");
            }

            // The repository is the only input; a bad id surfaces as the request's error message
            // below.
            var result = await client.RepositoryGetProfileAttributesAsync(loaded_settings.RootRepository).ConfigureAwait(false);

            // fail unless the request succeeded or was cancelled
            if (!result.Success && !result.Cancelled)
            {
                // A cancelled request is not an error and falls through to return result.Value.
                throw new Exception(result.ErrorMessage);
            }

            // Convert back to Object as tasks can't directly runs as covariant
            return (query?.Evaluator != null) ? result.Value?.Where<object>(query.Evaluator) : result.Value;
        }
    }

    internal record KfiSearchRepositoryProfileAttributesSettings
    {
        public string RootRepository { get; init; }
    }
}
