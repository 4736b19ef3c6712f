/*
 * Resolves the page-number placeholder from a number fixed at construction. The bare name in
 * either spelling gives the plain number. A comma after the name sends the original text to
 * PlaceholderFormatter as a long.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;
using JetBrains.Annotations;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for a page number.
/// </summary>
/// <remarks>NOTE Typically the parent document level - not the source page level.</remarks>
[UsedImplicitly]
public class PageNumberPlaceholderHandler : IPlaceholderHandler
{
	public readonly int _pageNumber;

	public PageNumberPlaceholderHandler(int page_number)
	{
		_pageNumber = page_number;
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		if (uppercase_placeholder_text == "PAGENBR" || uppercase_placeholder_text == "(PAGE NUMBER)")
		{
			return new() { Value = _pageNumber.ToString() };
		}
		// The comma is part of the prefix and the suffix is empty, since this form has no closing
		// bracket. Exact names are checked first, so the bare form never reaches the formatter.
		if (uppercase_placeholder_text.StartsWith("PAGENBR,"))
		{
			return PlaceholderFormatter.ReplaceFormattedLongPlaceholder(_pageNumber, placeholder_text, "PAGENBR,", string.Empty);
		}
		if (uppercase_placeholder_text.StartsWith("(PAGE NUMBER),"))
		{
			return PlaceholderFormatter.ReplaceFormattedLongPlaceholder(_pageNumber, placeholder_text, "(PAGE NUMBER),", string.Empty);
		}
		return null;
	}

	public static IEnumerable<PlaceholderDefinition> GetDefinitions()
	{
		yield return new(name: "PAGENBR", display_name: "Page Number", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnField, category_path: null, aliases: null);
	}
}
