/*
 * Configures the shared search-window view model for user lookup: sets the title and offers
 * DisplayName and Mail as both displayed columns and searchable string fields. It sets no search
 * operators or commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

internal class SearchUsersViemModel : SearchWindowViewModel
{
    public SearchUsersViemModel()
    {
        WindowTitle = "Search for an User";

        DisplayMembers = new ObservableCollection<DisplayMember>
        {
            new DisplayMember("DisplayName","Display Name"),
            new DisplayMember("Mail","Email")
        };

        // Assigned in the constructor because SearchFields has a protected setter and raises no
        // change notification.
        SearchFields = new List<SearchField>
        {
            new SearchField("DisplayName","Display Name", FieldDataTypes.String),
            new SearchField("Mail","Email", FieldDataTypes.String)
        };
    }
}
