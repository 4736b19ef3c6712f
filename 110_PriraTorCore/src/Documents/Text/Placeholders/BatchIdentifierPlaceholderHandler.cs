/*
 * Resolves batch identifier placeholders against one optional BatchIdentifiers object supplied at
 * construction, and publishes the matching definitions with their display names and scopes. Each
 * placeholder is matched on the uppercased text by its short code or its bracketed name.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class BatchIdentifierPlaceholderHandler : IPlaceholderHandler
	{
		/// <summary>
		/// Passing no identifiers is allowed; the null-conditional reads below then give S10, S11
		/// and S12 a result whose Value is null instead of throwing.
		/// </summary>
		public BatchIdentifierPlaceholderHandler(BatchIdentifiers batch_identifiers = null)
		{
			_batchIdentifiers = batch_identifiers;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "S10":
				case "(BATCH PREFIX)":
					return new ReplaceResult() { Value = _batchIdentifiers?.Prefix };
				case "S11":
				case "(BATCH SUFFIX)":
					return new ReplaceResult() { Value = _batchIdentifiers?.IncrementingSuffix?.GetValue() };
				case "S12":
				case "(BATCH PREFIX + SUFFIX)":
					return new ReplaceResult() { Value = _batchIdentifiers?.Value };
				// This case alone returns null, not a result with an empty Value, when the server
				// id is null or empty.
				case "SERVERBATCHID":
				case "(SERVER BATCH ID)":
					if (!string.IsNullOrEmpty(_batchIdentifiers?.ServerAllocatedId))
						return new ReplaceResult() { Value = _batchIdentifiers?.ServerAllocatedId };
					break;
			}

			return null;
		}

		/// <summary>
		/// SERVERBATCHID is the only entry here without the Global scope.
		/// </summary>
		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[]
			{
				new PlaceholderDefinition("S10", "Batch Prefix", PlaceholderScopes.Global | PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field),
				new PlaceholderDefinition("S11", "Batch Suffix", PlaceholderScopes.Global | PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field),
				new PlaceholderDefinition("S12", "Batch Prefix + Suffix", PlaceholderScopes.Global | PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field),
				new PlaceholderDefinition("SERVERBATCHID", "Server Batch ID", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field)
			};
		}

		private readonly BatchIdentifiers _batchIdentifiers;
	}
}
