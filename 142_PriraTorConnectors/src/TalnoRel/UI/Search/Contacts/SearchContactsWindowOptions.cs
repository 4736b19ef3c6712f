/*
 * Sets up the contact search window: its title, and Name with the Like operator as the default
 * search. Columns come from the caller's field list or, when none is given, from a fixed set of
 * eight.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Contacts;

public record SearchContactsWindowOptions : SearchWindowOptions
{
    private static readonly SearchContactsDisplayFields _displayFields = new();

    /// <summary>
    /// Tells the compiler that this constructor sets the base record's required members, so callers
    /// need no object initializer.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]

    public SearchContactsWindowOptions(IReadOnlyList<ContactFields>? display_fields = default)
    {
        WindowTitle = "Search for Contacts";

        DefaultSearchFieldId = _displayFields.Name.MemberPath;
        DefaultSearchOperatorId = SearchOperators.LikeOperator.Id;

        // Both null and an empty list fall through to the default columns.
        if (display_fields?.Any() == true)
        {
            // Columns follow the enumeration order of `Fields`, not the order of the caller's
            // list. A field listed twice still gives one column.
            DisplayColumns = _displayFields
                .Fields
                .Where(x => display_fields.Contains(x.Key))
                .Select(x => x.Value.MakeColumnName()).ToList();
        }
        else
        {
            DisplayColumns = new[]
            {
                _displayFields.Name.MakeColumnName(),
                _displayFields.ContactType.MakeColumnName(),
                _displayFields.ContactEmail.MakeColumnName(),
                _displayFields.PreferredContactNumberValue.MakeColumnName(),
                _displayFields.AddressAddressLine1.MakeColumnName(),
                _displayFields.AddressSuburb.MakeColumnName(),
                _displayFields.AddressState.MakeColumnName(),
                _displayFields.AddressPostcode.MakeColumnName()
            };

        }

    }
}
