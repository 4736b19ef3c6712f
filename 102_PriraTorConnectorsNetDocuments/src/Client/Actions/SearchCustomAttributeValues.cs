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
    /// Search Handler for listing all values for a Custom Attribute
    /// </summary>
    internal class SearchCustomAttributeValues : ISearchHandler
    {
        /// <summary>
        /// Setting ids double as keys into the action settings; renaming one orphans values already
        /// saved under the old id.
        /// </summary>
        private const string ATTRIBUTE = "Attribute";
        private const string PARENT_KEY = "ParentKey";
        private const string ROOT_REPOSITORY = "RootRepository";

        /// <summary>
        /// Result items are CustomAttribute, so the default display and hidden formats name its
        /// Description and Key members.
        /// </summary>
        public string DisplayFormatDefault { get; } = "{Description}";
        public string HiddenValueDefault { get; } = "{Key}";
        public Type PrimaryAndFallbackSearchType { get; } = typeof(CustomAttribute);
        public Type DisplayAndHiddenSearchType { get; } = typeof(CustomAttribute);

        /// <summary>
        /// This method adds settings defined in this search handler to the Action
        /// </summary>
        /// <param name="action_settings"></param>
        public void AppendSettingDefinitions(ISettings action_settings)
        {
            // Registered first so the repository is chosen before the attribute browse, which
            // lists attributes of that repository.
            action_settings.AddBrowseSetting(ROOT_REPOSITORY,
                            displayLabel: "Repository",
                            helpLabel: "Select the Repository to search for Custom Attributes",
                            buttons: ConnectorBrowseButtons.NoButtons);

            // browse setting for Attribute
            action_settings.AddBrowseSetting(ATTRIBUTE,
                displayLabel: ATTRIBUTE,
                helpLabel: "Select the Custom Attribute to search for values.",
                buttons: ConnectorBrowseButtons.NoButtons);

            // single line text setting for Parent Attribute 
            action_settings.AddTextSetting(PARENT_KEY,
                displayLabel: "Parent Key",
                helpLabel: "Select the Parent Attribute search for values under.",
                validation: ConnectorTextBoxValidations.NoValidation);
        }

        /// <summary>
        /// Called by ViewModel when settings window browse action clicked
        /// </summary>
        public void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e, NetDocumentsClient client)
        {
            // create local reference for easier code management
            var attributeId = e.CurrentSetting.Id;

            // Change browse action based on browse action source
            switch (attributeId)
            {
                // The attribute browse reuses the profile attribute handler, so the picked value
                // is a profile attribute id rather than a custom attribute value.
                case ATTRIBUTE:
                    // Search for Profile Attributes as part of Custom Attribute search process, need to create
                    // initial search objects first which restricts search to profile attributes.
                    var searchSettings = LoadKfiSearchCustomAttributeValuesSettings(e.Context, e.ActionSettings);

                    var profileAttributeSearchHandler = new SearchRepositoryProfileAttributes();

                    // The view model comes from the profile attribute handler so the dialog shows
                    // profile attributes, not this handler's value list.
                    var singleAttributeSearchViewModel = profileAttributeSearchHandler.GenerateSearchViewModel();

                    // cant refresh from settings screen as we dont have a valid setting
                    singleAttributeSearchViewModel.AllowRefresh = false;

                    // Generate Settings for Single Attribute Search based off the search setting settings
                    var singleAttributeSettings = Search.LoadKfiSearchSettings(e.Context, e.ActionSettings);

                    // Generate a Form definition
                    var performSearch = Search.ShowSearchForm(e.Context, client, singleAttributeSettings, e.ActionSettings,
                            singleAttributeSearchViewModel, profileAttributeSearchHandler, out var searchResults);

                    // Any other result, or an empty selection, leaves e.NewValue unset so the
                    // stored attribute is kept.
                    if (performSearch == ActionResult.ok)
                    {
                        // Get the first item as there will only be one valid selection
                        if (searchResults.Cast<ProfileAttributeModel>().FirstOrDefault() is ProfileAttributeModel selectedAttribute)
                        {
                            // Only the first selected result is used; further selections are
                            // ignored.
                            e.NewValue = selectedAttribute.Id;
                        }
                    }

                    break;

                case ROOT_REPOSITORY:
                    // Placeholders are resolved before browsing so the dialog opens on the
                    // repository currently configured.
                    var currentSettings = LoadKfiSearchCustomAttributeValuesSettings(e.Context, e.ActionSettings);
                    var browseMediator = new NetDocumentsBrowseWindowMediator(e.Context.Logger, client, BrowseTypes.REPOSITORY);
                    // A non-string result, such as a cancelled dialog, leaves the setting
                    // unchanged.
                    if (DialogUtil.ShowBrowseWindowForId(e.Context, browseMediator, browseId: currentSettings.RootRepository, treeId: null) is string browseResult)
                    {
                        e.NewValue = browseResult;
                    }
                    break;

                // Parent Key is a text setting and has no browse action.
                default:
                    break;
            }
        }

        /// <summary>
        /// Create the Search View Model
        /// </summary>
        /// <returns></returns>
        public SearchWindowViewModel GenerateSearchViewModel()
        {
            return new SearchCustomAttributeValuesViemModel();
        }

        /// <summary>
        /// Retrieve items from NetDocuments / Cabinet
        /// </summary>
        public async Task<IEnumerable<object>> LookupItems(IContext context, NetDocumentsClient client, KfiSearchSettings search_settings, ISettings action_settings, SearchExpression query)
        {
            // load search settings
            var loaded_settings = LoadKfiSearchCustomAttributeValuesSettings(context, action_settings);

            // perform checks on data provided
            if (string.IsNullOrEmpty(loaded_settings.RootRepository))
            {
                // Both ids are checked after placeholder substitution, so a placeholder that
                // resolves to empty fails here too.
                throw new Exception("A valid Repository ID is required to perform this operation");
            }

            // Perform checks on data provided
            if (string.IsNullOrEmpty(loaded_settings.Attribute))
            {
                throw new Exception("A valid Attribute ID is required to perform this operation");
            }

            // ParentKey is passed as resolved and may be empty; it is not validated like the
            // repository and attribute.
            var result = await client.RepositoryGetAttributesValuesAsync(loaded_settings.RootRepository,
                                            loaded_settings.Attribute, loaded_settings.ParentKey).ConfigureAwait(false);

            // fail unless the request succeeded or was cancelled
            if (!result.Success && !result.Cancelled)
            {
                // A cancelled request is not an error and falls through to return result.Value.
                throw new Exception(result.ErrorMessage);
            }

            // Convert back to Object as tasks can't directly runs as covariant
            return (query?.Evaluator != null) ? result.Value?.Where<object>(query.Evaluator) : result.Value;
        }

        /// <summary>
        /// Each read resolves placeholders against the given context, so the same settings can
        /// yield different ids per context.
        /// </summary>
        private KfiSearchCustomAttributeValuesSettings LoadKfiSearchCustomAttributeValuesSettings(IContext context, ISettings action_settings)
        {
            return new KfiSearchCustomAttributeValuesSettings
            {
                Attribute = context.ReplacePlaceholders(action_settings[ATTRIBUTE].Value),
                ParentKey = context.ReplacePlaceholders(action_settings[PARENT_KEY].Value),
                RootRepository = context.ReplacePlaceholders(action_settings[ROOT_REPOSITORY].Value),
            };
        }
    }

    /// <summary>
    /// Holds setting values after placeholder substitution, not the raw configured text.
    /// </summary>
    internal record KfiSearchCustomAttributeValuesSettings
    {
        public string RootRepository { get; init; }
        public string Attribute { get; init; }
        public string ParentKey { get; init; }
    }
}
