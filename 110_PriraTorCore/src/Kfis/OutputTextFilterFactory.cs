/*
 * Builds the sequence of text filters for a KFI field's output from that field's settings.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.InputTextFilters;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis;

public static class OutputTextFilterFactory {

    /// <summary>
    /// Lazily yields filters in a fixed order: prefix, suffix, character removal, plain replace,
    /// regex replace, then formatting. Because this is an iterator, the field is read only when the
    /// result is enumerated.
    /// </summary>
    public static IEnumerable<IInputTextFilter> GetFilterChain(KfiFieldConfiguration field, ILogger logger) {

        if (!string.IsNullOrEmpty(field.PrefixCharacters)) {
            yield return new PrependTextFilter(field.PrefixCharacters);
        }
        if (!string.IsNullOrEmpty(field.SuffixCharacters)) {
            yield return new AppendTextFilter(field.SuffixCharacters);
        }
        if (!string.IsNullOrEmpty(field.CharactersToRemove)) {
            yield return new RemoveCharactersFilter(field.CharactersToRemove.ToCharArray());
        }
        // Added when either side is set, so an empty "to" with a non-empty "from" still produces a
        // filter.
        if (!string.IsNullOrEmpty(field.ReplaceOutputStringFrom) || !string.IsNullOrEmpty(field.ReplaceOutputStringTo)) {
            yield return new ReplaceTextFilter(field.ReplaceOutputStringFrom, field.ReplaceOutputStringTo);
        }
        // The regex filter needs the flag on and a non-null, non-empty list.
        if (field.UseOutputReplaceRegex && (field.OutputReplaceRegex != null) && field.OutputReplaceRegex.Any()) {
            yield return new ReplaceRegexFilter(field.OutputReplaceRegex, logger);
        }
        // The formatter is added only for this exact format string, compared ordinally.
        if (string.Equals(field.OutputFieldFormat, "99 99999999")) {
            yield return new OutputTextFormatter(field.OutputFieldFormat);
        }
    }
}
