/*
 * Replaces the pages-in-document placeholder with an output page count captured at construction,
 * and publishes that placeholder's definition for the folder and document scopes.
 */
using PriraTor.Placeholders;
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Placeholders;

public class DocumentOutputPageCountPlaceholderHandler : IPlaceholderHandler
{
    /// <summary>
    /// Set once in the constructor and never changed afterwards.
    /// </summary>
    public readonly int _outputPageCount;

    public DocumentOutputPageCountPlaceholderHandler(int page_count)
    {
        this._outputPageCount = page_count;
    }

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "S22":
            case "(PAGES IN DOCUMENT)":
                // The count is formatted with int.ToString. Example: 3 becomes "3".
                return new ReplaceResult() { Value = _outputPageCount.ToString() };
        }
        return null;
    }

    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        return new[] { new PlaceholderDefinition("S22",
                                                "Pages In Document",
                                                PlaceholderScopes.Folder
                                              | PlaceholderScopes.Document),
        };
    }
}
