/*
 * Pairs each user field enum value with a search mapping made of a member path, a column label and
 * its allowed operators, and turns a member path back into the enum value. The first name, last
 * name and email mappings are kept as public fields so the search service and window options can
 * use them directly, and the dictionary reuses those same instances.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Users
{
    public class SearchUserDisplayFields : IDisplayFieldsMapper<UserFields>
    {
        /// <summary>
        /// This instance is the one the Fields dictionary stores under UserFields.FirstName, so a
        /// reference taken here and one read from the dictionary are the same object.
        /// </summary>
        public readonly SearchFieldMapping FirstName = new SearchFieldMapping(
            "Attributes.FirstName",
            "First Name", SearchOperators.StringOperators);

        public readonly SearchFieldMapping LastName = new SearchFieldMapping(
            "Attributes.LastName",
            "Last Name", SearchOperators.StringOperators);

        public readonly SearchFieldMapping Email = new SearchFieldMapping(
            "Attributes.Email",
            "Email", SearchOperators.StringOperators);

        public IReadOnlyDictionary<UserFields, SearchFieldMapping> Fields
        {
            get
            {
                // The getter builds a new dictionary on every read, so the mappings created
                // inline, such as Contact Id and Full Name, are new objects each time and callers
                // that read it often may want to keep the result. Every entry uses the string
                // operators, Status and Version included.
                return new Dictionary<UserFields, SearchFieldMapping>
                {
                    { UserFields.ContactId, new SearchFieldMapping("Attributes.ContactId", "Contact Id", SearchOperators.StringOperators) },
                    { UserFields.Email, Email },
                    { UserFields.FirstName, FirstName },
                    { UserFields.FullName, new SearchFieldMapping("Attributes.FullName", "Full Name", SearchOperators.StringOperators) },
                    { UserFields.Id, new SearchFieldMapping("Id", "Id", SearchOperators.StringOperators) },
                    { UserFields.LastName, LastName },
                    { UserFields.Status, new SearchFieldMapping("Attributes.Status", "Status", SearchOperators.StringOperators) },
                    { UserFields.Timezone, new SearchFieldMapping("Attributes.Timezone", "Timezone", SearchOperators.StringOperators) },
                    { UserFields.Version, new SearchFieldMapping("Attributes.Version", "Version", SearchOperators.StringOperators) },
                };
            }
        }

        /// <summary>
        /// This does the reverse of Fields, keyed by member path: "Id" maps to UserFields.Id and
        /// every other path carries the "Attributes." prefix. Any other input, null included, falls
        /// to the discard arm and throws, so a new field must be added both here and in Fields.
        /// </summary>
        public UserFields EnumFromId(string field_id)
        {
            return field_id switch
            {
                "Attributes.ContactId" => UserFields.ContactId,
                "Attributes.Email" => UserFields.Email,
                "Attributes.FirstName" => UserFields.FirstName,
                "Attributes.FullName" => UserFields.FullName,
                "Id" => UserFields.Id,
                "Attributes.LastName" => UserFields.LastName,
                "Attributes.Status" => UserFields.Status,
                "Attributes.Timezone" => UserFields.Timezone,
                "Attributes.Version" => UserFields.Version,
                _ => throw new Exception($"Unsupported User field '{field_id}'")
            };
        }
    }
}
