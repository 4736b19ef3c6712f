/*
 * Sets up the user search window with its title, First Name as the default search field using the
 * like operator, and the result columns. A non-empty display_fields list picks the columns, and
 * null or an empty list falls back to first name, last name and email.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Users
{
    public record SearchUsersWindowOptions : SearchWindowOptions
    {
        private static readonly SearchUserDisplayFields _displayFields = new SearchUserDisplayFields();

        /// <summary>
        /// Marks the constructor as one that sets all required members, so callers can construct
        /// the record without an object initializer.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]

        public SearchUsersWindowOptions(IReadOnlyList<UserFields> display_fields = null)
        {
            WindowTitle = "Search for User";
            DefaultSearchFieldId = _displayFields.FirstName.MemberPath;
            DefaultSearchOperatorId = SearchOperators.LikeOperator.Id;

            if (display_fields?.Any() == true)
            {
                // The filter walks the Fields dictionary, so the column order comes from its
                // enumeration and not from display_fields, and repeated entries in display_fields
                // add no extra columns.
                DisplayColumns = _displayFields.Fields
                    .Where(x => display_fields.Contains(x.Key))
                    .Select(x => x.Value.MakeColumnName()).ToList();
            }
            else
            {
                DisplayColumns = new[]
                {
                    _displayFields.FirstName.MakeColumnName(),
                    _displayFields.LastName.MakeColumnName(),
                    _displayFields.Email.MakeColumnName(),
                };
            }
        }    
    }    
}
