/*
 * Builds one user search tree from two sources: an optional text expression, parsed by
 * SearchParser and mapped through SearchElementMapper with UserSearchElementFieldMapper resolving
 * its field names, and conditions made from the set properties of UserSearchOptions. The
 * expression and the property group are joined with And, while the properties inside the group are
 * joined with the options' own LogicalOperator. Blank or unrecognised field names make the field
 * mapper throw ArgumentOutOfRangeException.
 */
using PriraTor.Connectors.Shared.Search;
using PriraTor.Connectors.Shared.Search.Execution;
using PriraTor.Connectors.Shared.Search.Parsing;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal class UserSearchElementFieldMapper : ISearchElementFieldMapper<UserSearchFields>
{
    public UserSearchFields Map(string? field_name)
    {
        // Names are lower-cased before matching, so "GivenName", "givenname" and "GIVENNAME" all
        // resolve to GivenName; a null name skips ToLower through ?. and lands on the
        // null-or-empty arm.
        return field_name?.ToLower() switch
        {
            "accountdisabled" => UserSearchFields.AccountDisabled,
            "email" => UserSearchFields.Email,
            "familyname" => UserSearchFields.FamilyName,
            "givenname" => UserSearchFields.GivenName,
            "portal" => UserSearchFields.Portal,
            "userid" => UserSearchFields.UserId,
            null or "" => throw new ArgumentOutOfRangeException("User Search field is blank"),
            _ => throw new ArgumentOutOfRangeException($"User Search field {field_name} is not recognised"),
        };
    }
}

public class UserSearchMapper
{
    private readonly SearchElementMapper<UserSearchFields> _searchElementMapper =
        new(new UserSearchElementFieldMapper());

    private readonly SearchParser _searchParser = new();

    /// <summary>
    /// expression is optional: when it is null or empty only the predefined fields contribute, and
    /// when present its element is added to the list first.
    /// </summary>
    public ISearchElement<UserSearchFields> Map(UserSearchOptions search_params, string? expression = null)
    {
        var searchElements = new List<ISearchElement<UserSearchFields>>();

        if (!string.IsNullOrEmpty(expression))
        {
            var element = _searchParser.Parse(expression);
            var mappedElement = _searchElementMapper.Map(element);

            searchElements.Add(mappedElement);
        }

        var searchParams = MapPredefinedSearchFields(search_params);

        // MapPredefinedSearchFields is declared nullable, so this check keeps a null element out
        // of the list passed to Reduce.
        if (searchParams is not null)
        {
            searchElements.Add(searchParams);
        }

        // The outer join is always And and ignores search_params.LogicalOperator; an expression
        // plus Email and Portal set with Or gives expression And (Email Or Portal).
        return SearchBuilder.Reduce(LogicalOperators.And, [.. searchElements]);
    }

    private static ISearchElement<UserSearchFields>? MapPredefinedSearchFields(UserSearchOptions search_params)
    {
        var searchElements = new List<ISearchElement<UserSearchFields>>();

        // Email, FamilyName, GivenName and UserId match by Contains, while Portal and
        // AccountDisabled need Equals; an empty string is treated like null and adds no condition.
        if (!string.IsNullOrEmpty(search_params.Email))
        {
            var email = new SearchCondition<UserSearchFields>
            {
                Field = UserSearchFields.Email,
                Operator = SearchOperators.Contains,
                Value = search_params.Email
            };

            searchElements.Add(email);
        }

        if (!string.IsNullOrEmpty(search_params.Portal))
        {
            var portal = new SearchCondition<UserSearchFields>
            {
                Field = UserSearchFields.Portal,
                Operator = SearchOperators.Equals,
                Value = search_params.Portal
            };

            searchElements.Add(portal);
        }

        if (!string.IsNullOrEmpty(search_params.FamilyName))
        {
            var familyname = new SearchCondition<UserSearchFields>
            {
                Field = UserSearchFields.FamilyName,
                Operator = SearchOperators.Contains,
                Value = search_params.FamilyName
            };

            searchElements.Add(familyname);
        }

        if (!string.IsNullOrEmpty(search_params.GivenName))
        {
            var givenname = new SearchCondition<UserSearchFields>
            {
                Field = UserSearchFields.GivenName,
                Operator = SearchOperators.Contains,
                Value = search_params.GivenName
            };

            searchElements.Add(givenname);
        }

        if (!string.IsNullOrEmpty(search_params.UserId))
        {
            var userid = new SearchCondition<UserSearchFields>
            {
                Field = UserSearchFields.UserId,
                Operator = SearchOperators.Contains,
                Value = search_params.UserId
            };

            searchElements.Add(userid);
        }

        // Tested with HasValue rather than emptiness, so false still filters; the nullable bool's
        // ToString supplies "True" or "False" as the compared value.
        if (search_params.AccountDisabled.HasValue)
        {
            var account_disabled = new SearchCondition<UserSearchFields>
            {
                Field = UserSearchFields.AccountDisabled,
                Operator = SearchOperators.Equals,
                Value = search_params.AccountDisabled.ToString()!
            };
            searchElements.Add(account_disabled);
        }

        // Only this inner group honours the caller's LogicalOperator, which is
        // default(LogicalOperators) when the options leave it unset.
        return SearchBuilder.Reduce(search_params.LogicalOperator, [.. searchElements]);
    }
}
