/*
 * Maps the lookup API's user field names to and from the UserFields enum and parses a
 * "field|direction" sort expression into a SortOrder<UserFields>. The field part goes through
 * MapToEnum, so unknown names throw.
 */
using System;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;

namespace PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

public class UserLookupFieldsMapper : ILookupFieldsMapper<UserFields>
{
    /// <summary>
    /// Exact, case-sensitive match on the nine camelCase names listed. Anything else, including
    /// "Email" or a trimmed empty string, throws.
    /// </summary>
    public UserFields MapToEnum(string field) => field switch
    {
        "contactId" => UserFields.ContactId,
        "email" => UserFields.Email,
        "firstName" => UserFields.FirstName,
        "fullName" => UserFields.FullName,
        "id" => UserFields.Id,
        "lastName" => UserFields.LastName,
        "status" => UserFields.Status,
        "timezone" => UserFields.Timezone,
        "version" => UserFields.Version,
        _ => throw new Exception($"Unsupported User field '{field}'")
    };

    public string MapToString(UserFields field) => field switch
    {
        UserFields.ContactId => "contactId",
        UserFields.Email => "email",
        UserFields.FirstName => "firstName",
        UserFields.FullName => "fullName",
        UserFields.Id => "id",
        UserFields.LastName => "lastName",
        UserFields.Status => "status",
        UserFields.Timezone => "timezone",
        UserFields.Version => "version",
        _ => throw new Exception($"Unsupported User field '{field}'"),
    };

    /// <summary>
    /// Null or empty input returns null. " email | DESC " trims to Email descending, and "status"
    /// alone gives Status ascending.
    /// </summary>
    public SortOrder<UserFields>? MapToSortOrder(string? sort_expression)
    {
        SortOrder<UserFields>? rtn = null;

        if (!string.IsNullOrEmpty(sort_expression))
        {
            string[] items = sort_expression
                .Split('|', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .ToArray();

            SortDirection direction = SortDirection.Ascending;

            // Only a two-part expression sets the direction, and only upper-case "ASC" or "DESC"
            // are accepted. With three or more parts the extras are ignored and the direction
            // stays ascending.
            if (items.Length == 2)
                direction = items.LastOrDefault() switch
                {
                    "ASC" => SortDirection.Ascending,
                    "DESC" => SortDirection.Descending,
                    _ => throw new Exception("Unknown sort direction")
                };

            rtn = new SortOrder<UserFields>
            {
                SortField = MapToEnum(items.FirstOrDefault()!),
                SortDirection = direction
            };
        }

        return rtn;
    }
}
