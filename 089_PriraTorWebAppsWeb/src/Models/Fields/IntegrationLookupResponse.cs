/*
 * Results of an integration lookup. Each value must be created with its key, value and attribute
 * dictionary, and cannot be changed after creation.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationLookupResponse
    {
        public IntegrationLookupValue[] Values { get; set; }
    }

    public sealed class IntegrationLookupValue
    {
        public required string Key { get; init; }

        public required string Value { get; init; }

        public required Dictionary<string, string> Attributes { get; init; }
    }
}
