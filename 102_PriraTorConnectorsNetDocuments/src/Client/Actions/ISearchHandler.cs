/*
 * Client-side contract for a search handler. It builds the search window's view model and looks up
 * items for a parsed SearchExpression through a NetDocumentsClient, using KfiSearchSettings and
 * action settings. It also adds its setting definitions and handles setting-browse events.
 * Implementers supply default display and hidden-value strings and the types used for
 * primary/fallback and display/hidden searches.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.Common.Search;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.NetDocuments.Client.Actions
{
    internal interface ISearchHandler
    {
        #region UI 

        SearchWindowViewModel GenerateSearchViewModel();

        #endregion

        #region Core logic methods

        Task<IEnumerable<Object>> LookupItems(
            IContext context,
            NetDocumentsClient client,
            KfiSearchSettings search_settings,
            ISettings action_settings,
            SearchExpression query);

        void AppendSettingDefinitions(ISettings action_settings);

        void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e, NetDocumentsClient client);

        #endregion

        #region abstract members

        string DisplayFormatDefault { get; }
        string HiddenValueDefault { get; }
        Type PrimaryAndFallbackSearchType { get; }
        Type DisplayAndHiddenSearchType { get; }

        #endregion
    }
}
