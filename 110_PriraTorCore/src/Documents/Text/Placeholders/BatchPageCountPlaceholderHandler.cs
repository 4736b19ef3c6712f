/*
 * Returns the batch page count captured at construction as text for S23 or (PAGES IN BATCH), e.g.
 * 12 becomes "12", and null for anything else. Its single definition carries the Batch, Document,
 * Page and Field scopes but not Global.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class BatchPageCountPlaceholderHandler : IPlaceholderHandler
	{
		private readonly int _originalBatchPageCount;

		public BatchPageCountPlaceholderHandler(int original_batch_page_count)
		{
			_originalBatchPageCount = original_batch_page_count;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			if (uppercase_placeholder_text == "S23" || uppercase_placeholder_text == "(PAGES IN BATCH)")
				return new ReplaceResult() { Value = _originalBatchPageCount.ToString() };
			return null;
		}

		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[] { new PlaceholderDefinition("S23", "Pages In Batch", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field) };
		}
	}
}
