/*
 * Formats the processed date and time held since construction for placeholders. Exact names use
 * fixed patterns. Names that continue with an opening bracket after S3, S4 or their long forms are
 * handed to PlaceholderFormatter with the matching prefix and a closing bracket, and anything else
 * returns null.
 */
using System;
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Documents.Text.Placeholders
{
	public class DocumentProcessedDateTimePlaceholderHandler : IPlaceholderHandler
	{
		public readonly DateTime _processedDateTime;

		public DocumentProcessedDateTimePlaceholderHandler(DateTime processed_datetime)
		{
			_processedDateTime = processed_datetime;
		}

		public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
		{
			switch (uppercase_placeholder_text)
			{
				case "S3":
				case "(DATE PROCESSED)":
					// yyyyMMdd gives eight digits, year then month then day, and HHmmss gives six
					// digits on a 24-hour clock, with no separators in either.
					return new ReplaceResult() { Value = _processedDateTime.ToString("yyyyMMdd") };
				case "S4":
				case "(TIME PROCESSED)":
					return new ReplaceResult() { Value = _processedDateTime.ToString("HHmmss") };
			}

			//	Fall-back to more general cases
			if (uppercase_placeholder_text.StartsWith("S3("))
				return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "S3(", ")")?.Value };
			// The original-case text goes to the formatter, so the custom part keeps its written
			// case; a null formatter result becomes a result with a null Value.
			if (uppercase_placeholder_text.StartsWith("(DATE PROCESSED)("))
				return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "(DATE PROCESSED)(", ")")?.Value };
			if (uppercase_placeholder_text.StartsWith("S4("))
				return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "S4(", ")")?.Value };
			if (uppercase_placeholder_text.StartsWith("(TIME PROCESSED)("))
				return new ReplaceResult() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "(TIME PROCESSED)(", ")")?.Value };

			return null;
		}

		public static IEnumerable<PlaceholderDefinition> GetDefinitions()
		{
			return new[]
			{
				new PlaceholderDefinition("S3", "Date Processed", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field),
				new PlaceholderDefinition("S4", "Time Processed", PlaceholderScopes.Batch | PlaceholderScopes.Document | PlaceholderScopes.Page | PlaceholderScopes.Field)
			};
		}
	}
}
