/*
 * Reads one field of a user response by name, mapping the string through UserLookupFieldsMapper to
 * a UserFields value and switching on it to return the property as object.
 */
using System;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Common.FieldExtractors;

public class UserFieldExtractor : IFieldExtractor<User>
{
    public object GetPropertyValue(User user, UserFields field)
    {
        // ContactId, Email, FirstName, FullName and Id fall back to an empty string when null.
        // LastName, Status, Timezone and Version have no fallback and return whatever is stored,
        // null included. An unmatched enum value throws an Exception naming it.
        return field switch
        {
            UserFields.ContactId
                => user.Attributes.ContactId ?? string.Empty,
            UserFields.Email
                => user.Attributes.Email ?? string.Empty,
            UserFields.FirstName
                => user.Attributes.FirstName ?? string.Empty,
            UserFields.FullName
                => user.Attributes.FullName ?? string.Empty,
            UserFields.Id
                => user.Id ?? string.Empty,
            UserFields.LastName
                => user.Attributes.LastName,
            UserFields.Status
                => user.Attributes.Status,
            UserFields.Timezone
                => user.Attributes.Timezone,
            UserFields.Version
                => user.Attributes.Version,
            _ => throw new Exception($"Unsupported User field '{field}'")
        };
    }

    public object GetFieldValue(User model, string field)
    {
        var field_mapper = new UserLookupFieldsMapper();
        return GetPropertyValue(model, field_mapper.MapToEnum(field));
    }
}
