using System;
using System.Collections.Generic;
using PriraTor.Placeholders;
using JetBrains.Annotations;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for the count of document pages that have been rotated.
/// </summary>
[UsedImplicitly]
public class DocumentRotatedPageCountPlaceholderHandler : IPlaceholderHandler
{
	/// <summary>
	/// Lazy runs the query at most once, and only if a rotated page token is actually asked for.
	/// </summary>
	private readonly Lazy<int> _rotatedPageCount;

	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentRotatedPageCountPlaceholderHandler"/> class.
	/// </summary>
	/// <param name="query">Query that provides the count of rotated pages.</param>
	public DocumentRotatedPageCountPlaceholderHandler(Func<int> query)
	{
		_rotatedPageCount = new(query);
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		switch (uppercase_placeholder_text)
		{
			case "ROTATEDPAGECOUNT":
			case "(ROTATED PAGE COUNT)":
				// The query's exceptions surface here, on first use, not in the constructor.
				return new() { Value = _rotatedPageCount.Value.ToString() };

			default:
				return null;
		}
	}

	public static IEnumerable<PlaceholderDefinition> GetDefinitions()
	{
		yield return new(name: "ROTATEDPAGECOUNT", display_name: "Rotated Page Count", scope: PlaceholderScopes.OnOutput | PlaceholderScopes.OnImport | PlaceholderScopes.OnField | PlaceholderScopes.OnFieldAsset, category_path: null, aliases: null);
	}
}
