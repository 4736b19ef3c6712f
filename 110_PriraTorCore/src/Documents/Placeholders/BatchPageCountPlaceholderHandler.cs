/*
 * Replaces the pages-in-batch placeholder with a page count fixed when the handler is built, and
 * publishes its definition for the folder and document scopes.
 */
using PriraTor.Placeholders;
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Placeholders;

public class BatchPageCountPlaceholderHandler : IPlaceholderHandler
{
    /// <summary>
    /// Captured once, so later changes to the batch do not alter the replacement value.
    /// </summary>
    private readonly int _originalBatchPageCount;

    public BatchPageCountPlaceholderHandler(int original_batch_page_count)
    {
        _originalBatchPageCount = original_batch_page_count;
    }

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "S23":
            case "(PAGES IN BATCH)":
                // Formatted with int.ToString, so 12 becomes "12" with no padding.
                return new ReplaceResult() { Value = _originalBatchPageCount.ToString() };
        }
        return null;
    }

    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        return new[] { new PlaceholderDefinition("S23",
                                                "Pages In Batch",
                                                PlaceholderScopes.Folder
                                              | PlaceholderScopes.Document)
                     };
    }
}
