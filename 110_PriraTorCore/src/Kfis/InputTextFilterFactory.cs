/*
 * Lazily yields the input text filters a field configures, in a fixed order: character removal,
 * regex replacement, then plain text replacement. Because it is an iterator, the configuration is
 * read only when the sequence is enumerated, and read again on each enumeration.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.InputTextFilters;
using PriraTor.Core.Settings.Models.Extensions;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis;

public static class InputTextFilterFactory
{
	public static IEnumerable<IInputTextFilter> GetFilterChain(
		KfiFieldConfiguration field,
		ILogger logger)
	{

		if (!string.IsNullOrEmpty(field.InputCharactersToRemove))
		{
			yield return new RemoveCharactersFilter([.. field.InputCharactersToRemove]);
		}

		if (field.UseInputReplaceRegex && field.InputReplaceRegex != null && field.InputReplaceRegex.Any())
		{
			yield return new ReplaceRegexFilter(field.InputReplaceRegex, logger);
		}

		if (!string.IsNullOrEmpty(field.CleansedReplaceInputStringFrom()) || !string.IsNullOrEmpty(field.ReplaceInputStringTo))
		{
			yield return new ReplaceTextFilter(field.CleansedReplaceInputStringFrom(), field.ReplaceInputStringTo);
		}
	}
}
