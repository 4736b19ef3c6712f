/*
 * Resolves the processed-date and processed-time placeholders, each in a short and a long
 * spelling, from one timestamp fixed at construction. A bare name gives a fixed format. A name
 * followed by an opening bracket hands its format text to PlaceholderFormatter.
 */
using System;
using System.Collections.Generic;
using PriraTor.Placeholders;
using JetBrains.Annotations;

namespace PriraTor.Core.Documents.Placeholders;

[UsedImplicitly]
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
				// Eight digits, year then month then day, with no separators.
				return new() { Value = _processedDateTime.ToString("yyyyMMdd") };
			case "S4":
			case "(TIME PROCESSED)":
				// HH is the 24-hour clock, so 2:07:09 pm gives 140709.
				return new() { Value = _processedDateTime.ToString("HHmmss") };
			default:
				// Matching uses the upper-cased text, but the original text is passed on so the
				// format keeps its case. A null from the formatter still yields a non-null result
				// whose Value is null.
				if (uppercase_placeholder_text.StartsWith("S3("))
					return new() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "S3(", ")")?.Value };
				if (uppercase_placeholder_text.StartsWith("(DATE PROCESSED)("))
					return new() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "(DATE PROCESSED)(", ")")?.Value };
				if (uppercase_placeholder_text.StartsWith("S4("))
					return new() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "S4(", ")")?.Value };
				if (uppercase_placeholder_text.StartsWith("(TIME PROCESSED)("))
					return new() { Value = PlaceholderFormatter.ReplaceFormattedDatePlaceholder(_processedDateTime, placeholder_text, "(TIME PROCESSED)(", ")")?.Value };
				return null;
		}
	}

	/// <summary>
	/// Only the short names are advertised; the long and bracketed spellings are matched by
	/// GetValue alone.
	/// </summary>
	public static IEnumerable<PlaceholderDefinition> GetDefinitions()
	{
		yield return new(name: "S3", display_name: "Date Processed", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnImport | PlaceholderScopes.OnField | PlaceholderScopes.OnFieldAsset, category_path: null, aliases: null);
		yield return new(name: "S4", display_name: "Time Processed", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnImport | PlaceholderScopes.OnField | PlaceholderScopes.OnFieldAsset, category_path: null, aliases: null);
	}
}
