/*
 * Declares read access to a collection of placeholder definitions: the items, their IDs and
 * descriptions, and single lookups by a given string that return a nullable definition.
 */
using System.Collections.Generic;

namespace PriraTor.Placeholders
{
    public interface IPlaceholderDefinitions
    {
        IEnumerable<PlaceholderDefinition> Items { get; }
        IEnumerable<string> IDs { get; }
        IEnumerable<string> Descriptions { get; }

        PlaceholderDefinition? ByIdOrDefault(string id);

        PlaceholderDefinition? ByTextOrDefault(string text);

        PlaceholderDefinition? ByDescriptionOrDefault(string description);

        PlaceholderDefinition? ByAnyOrDefault(string name);
    }
}
