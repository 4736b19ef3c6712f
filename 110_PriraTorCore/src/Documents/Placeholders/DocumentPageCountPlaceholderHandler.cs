/*
 * Replaces the pages-processed placeholder with a page count captured at construction, and
 * publishes its definition. The long-typed constructor forwards to the int one through an
 * unchecked-by-default cast, so counts above int.MaxValue do not keep their value.
 */
using PriraTor.Placeholders;
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Placeholders;

public class DocumentPageCountPlaceholderHandler : IPlaceholderHandler
{
    /// <summary>
    /// Set once in the constructor and never changed afterwards.
    /// </summary>
    public readonly int _pageCount;

    public DocumentPageCountPlaceholderHandler(int page_count)
    {
        this._pageCount = page_count;
    }

    /// <summary>The named form the desktop's barcode printing uses (the page count as pageCountNumber).</summary>
    public DocumentPageCountPlaceholderHandler(long pageCountNumber) : this((int)pageCountNumber)
    {
    }

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "S5":
            case "(PAGES PROCESSED)":
                // The count is formatted with int.ToString. Example: 0 becomes "0".
                return new ReplaceResult() { Value = _pageCount.ToString() };
        }
        return null;
    }

    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        return new[] { new PlaceholderDefinition("S5",
                                                "Pages Processed",
                                                PlaceholderScopes.Folder
                                              | PlaceholderScopes.Document),
        };
    }
}
