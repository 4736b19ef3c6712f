/*
 * Reports a rotated page count for ROTATEDPAGECOUNT or (ROTATED PAGE COUNT), computing it through
 * a query supplied at construction.
 */
using System;
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class DocumentRotatedPageCountPlaceholderHandler : IPlaceholderHandler
	{
		private readonly Lazy<int> _rotatedPageCount;

		public DocumentRotatedPageCountPlaceholderHandler(Func<int> query)
		{
			// Lazy defers the query until the first matching lookup and reuses its result
			// afterwards, so the query runs at most once per handler, and not at all if the
			// placeholder is never asked for.
			_rotatedPageCount = new Lazy<int>(query);
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			if (uppercase_placeholder_text == "ROTATEDPAGECOUNT" || uppercase_placeholder_text == "(ROTATED PAGE COUNT)")
				return new ReplaceResult() { Value = _rotatedPageCount.Value.ToString() };
			return null;
		}

		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[] { new PlaceholderDefinition("ROTATEDPAGECOUNT", "Rotated Page Count", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field) };
		}
	}
}
