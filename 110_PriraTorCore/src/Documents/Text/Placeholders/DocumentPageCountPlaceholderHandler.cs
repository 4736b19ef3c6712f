/*
 * Returns the page count given at construction as text for S5 or (PAGES PROCESSED), e.g. 3 becomes
 * "3", and null for other names. It also defines S5 for the Batch, Document, Page and Field
 * scopes.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class DocumentPageCountPlaceholderHandler : IPlaceholderHandler
	{
		public readonly int _pageCount;

		public DocumentPageCountPlaceholderHandler(int page_count)
		{
			_pageCount = page_count;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			if (uppercase_placeholder_text == "S5" || uppercase_placeholder_text == "(PAGES PROCESSED)")
				return new ReplaceResult() { Value = _pageCount.ToString() };
			return null;
		}

		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[]
			{
				new PlaceholderDefinition("S5", "Pages Processed",
					PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field)
			};
		}
	}
}
