/*
 * Returns the output page count given at construction as text for S22 or (PAGES IN DOCUMENT) and
 * null for other names; its definition covers the Batch, Document, Page and Field scopes.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class DocumentOutputPageCountPlaceholderHandler : IPlaceholderHandler
	{
		public readonly int _outputPageCount;

		public DocumentOutputPageCountPlaceholderHandler(int page_count)
		{
			_outputPageCount = page_count;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			if (uppercase_placeholder_text == "S22" || uppercase_placeholder_text == "(PAGES IN DOCUMENT)")
				return new ReplaceResult() { Value = _outputPageCount.ToString() };
			return null;
		}

		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[] { new PlaceholderDefinition("S22", "Pages In Document", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field) };
		}
	}
}
