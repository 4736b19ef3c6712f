/*
 * Resolves document identifier placeholders from a required DocumentIdentifiers object: the global
 * and daily document ids, the server-allocated id, and a hex rendering of the global id. Exact
 * names are matched first. Text beginning with S14(HEX or (UNIQUE DOC ID)(HEX is tried next, and
 * anything else returns null.
 */
using System;
using System.Collections.Generic;
using PriraTor.Placeholders;
using PriraTor.Documents;
using PriraTor.Primitives.Formatting;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class DocumentIdentifierPlaceholderHandler : IPlaceholderHandler
	{
		public DocumentIdentifierPlaceholderHandler(DocumentIdentifiers document_identifiers)
		{
			_documentIdentifiers = document_identifiers ?? throw new ArgumentNullException(nameof(document_identifiers));
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "S14":
				case "(UNIQUE DOC ID)":
					return new ReplaceResult() { Value = _documentIdentifiers.GlobalDocumentId?.GetValue() };
				case "S21":
				case "(UNIQUE DAILY DOC ID)":
					return new ReplaceResult() { Value = _documentIdentifiers.GlobalDocumentIdForDay?.GetValue() };
				case "SERVERDOCID":
				case "(SERVER DOCUMENT ID)":
					// An absent or empty server id returns null rather than a result with an empty
					// Value.
					if (!string.IsNullOrEmpty(_documentIdentifiers.ServerAllocatedId))
						return new ReplaceResult() { Value = _documentIdentifiers.ServerAllocatedId };
					return null;
				default:
					// Reached only when no exact case matched, so a bare S14 is answered above and
					// never gets here.
					if (uppercase_placeholder_text.StartsWith("S14(HEX"))
					{
						// Characters beyond the eight of S14(HEX) are counted and passed to
						// ToHexPadded, e.g. S14(HEX000) gives 3; Math.Max keeps a shorter text
						// such as S14(HEX at 0.
						var additional_chars_to_subtract = Math.Max(0, placeholder_text.Length - "S14(HEX)".Length);

						var source = _documentIdentifiers.GlobalDocumentId?.GetValue();
						// The id text must parse as an int, otherwise int.Parse throws; a missing
						// id gives a result with a null Value.
						var dest = source == null ? null : int.Parse(source).ToHexPadded(additional_chars_to_subtract);
						return new ReplaceResult() { Value = dest };
					}

					break;
			}

			//	Fall-back to more general cases
			if (uppercase_placeholder_text.StartsWith("(UNIQUE DOC ID)(HEX"))
			{
				// The same count, taken here against the twenty characters of (UNIQUE DOC
				// ID)(HEX).
				var additional_chars_to_subtract = Math.Max(0, placeholder_text.Length - "(UNIQUE DOC ID)(HEX)".Length);

				var source = _documentIdentifiers.GlobalDocumentId?.GetValue();
				var dest = source == null ? null : int.Parse(source).ToHexPadded(additional_chars_to_subtract);
				return new ReplaceResult() { Value = dest };
			}

			return null;
		}

		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[]
			{
				new PlaceholderDefinition("S14", "Unique Doc ID", PlaceholderScopes.Global | PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field),
				new PlaceholderDefinition("S21", "Unique Daily Doc ID", PlaceholderScopes.Global | PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field),
				new PlaceholderDefinition("SERVERDOCID", "Server Document ID", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field)
			};
		}

		private readonly DocumentIdentifiers _documentIdentifiers;
	}
}
