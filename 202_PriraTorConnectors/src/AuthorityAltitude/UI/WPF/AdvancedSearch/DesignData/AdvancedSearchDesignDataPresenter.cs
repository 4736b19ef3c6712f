/*
 * Gives the search dialog fixed sample configuration, a logger that discards output and no search
 * handler. This lets the view be shown with three search fields and three display columns without
 * a live service.
 */
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch.DesignData;

internal class AdvancedSearchDesignDataPresenter
    : AdvancedSearchPresenter
{
    public AdvancedSearchDesignDataPresenter()
        : base(NullLogger.Instance, CreateConfiguration(), null)
    {
    }

    private static FormSearchConfiguration CreateConfiguration()
    {
        return new FormSearchConfiguration()
        {
            Title = "Name Search",
            SearchFields = new[]
            {
                new SearchFieldConfiguration("Id", "ID", FieldDataTypes.Integer),
                new SearchFieldConfiguration("FamilyName", "Family Name", FieldDataTypes.String),
                new SearchFieldConfiguration("OrganisationName", "Organisation Name", FieldDataTypes.String),
            },
            DisplayFields = new[]
            {
                new DisplayFieldConfiguration("ID", "Id"),
                new DisplayFieldConfiguration("Name", "FullName.Name"),
                new DisplayFieldConfiguration("Primary Address", "PrimaryAddress.FullFormattedAddress"),
            },
        };
    }
}
