/*
 * Finds text for a field by turning configured search terms into regex patterns and running them
 * over OCR lines. Detect first gets the terms, either from the profile's comma-separated
 * TargetWordContentContains or from a data source lookup, and can also get per-term substitute
 * values. It then builds one output filter that strips trailing whitespace ahead of the caller's
 * filter. For each term it generates a pattern, searches the lines in the configured direction,
 * filters the hits and yields them. GetSearchTerms writes to the profile's
 * TargetWordContentContains, so the profile object passed in is changed by a call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Discovery;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Discovery.RegexFind;
using PriraTor.Discovery.SearchResultFilters;
using PriraTor.Discovery.Abstractions;


namespace PriraTor.Discovery.SearchProviders
{
  public class DiscoverByContentSimple : IMatchStrategy
  {
    private readonly ILogger _logger;
    private readonly PlaceholderReplacer _placeholderReplacer;
    private readonly DiscoveryValidationUtil _validationUtil;
    private readonly RegexUtil _regexUtil;
    private readonly ISearchTermsDataSourceLookup _searchTermsDataSourceLookup;
    private readonly int _wordInstance;

    public DiscoverByContentSimple(ILogger logger,
      PlaceholderReplacer placeholder_replacer, DiscoveryValidationUtil validation_util,
      RegexUtil regex_util, ISearchTermsDataSourceLookup search_terms_lookup,
      int word_instance)
    {
      _logger = logger;
      _placeholderReplacer = placeholder_replacer;
      _validationUtil = validation_util;
      _regexUtil = regex_util;
      _searchTermsDataSourceLookup = search_terms_lookup;
      _wordInstance = word_instance;
    }

    public string Name => "DiscoverByContentSimple";

    /// <summary>
    /// As an iterator, none of this runs until the caller enumerates; when no search terms can be
    /// obtained, the warning is logged and the sequence is empty.
    /// </summary>
    public IEnumerable<DiscoverResult> Detect(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile,
      IOutputTextFilter output_text_filter, OcrLineList search_text_lines,
      ProfileMatchCount profile_match_count)
    {
      if (!GetSearchTerms(field, discovery_profile, out var search_terms, out var substitute_with))
      {
        _logger.LogWarning(
          "DiscoveryByContentSimple: Get search terms failed");
        yield break;
      }

      _validationUtil.GetValidationOptionsFromFieldSettings(field,
        discovery_profile, _placeholderReplacer);
      var search_direction = discovery_profile.LocateWordsFromBottom
        ? SearchDirections.BottomToTop
        : SearchDirections.TopToBottom;
      // The regex filter removing trailing whitespace is listed ahead of the caller's filter, and
      // the combined collection replaces output_text_filter for every term searched below.
      var filters = new List<IOutputTextFilter>();
      var rr = new ReplaceRegexFilter(_regexUtil, "\\s+$", string.Empty);
      filters.Add(rr);
      filters.Add(output_text_filter);
      output_text_filter = new OutputTextFilterCollection(filters.ToArray());

      // Any skip regex is used only when UseSkipRegex is set; when it is off or SkipRegex is null,
      // an empty string is passed.
      var skip_regex = discovery_profile.UseSkipRegex
        ? discovery_profile.SkipRegex ?? string.Empty
        : string.Empty;
      var pattern_generator =
        new SimpleSearchTermRegexPatternGenerator(discovery_profile);
      var search_result_filter_factory = new ContentSearchResultFilterFactory(field,
        discovery_profile, _placeholderReplacer, _validationUtil, profile_match_count,
        _wordInstance, _logger);
      // One result filter is built and then applied to the hits of every term, carrying the
      // profile match count and word instance given at construction.
      var search_result_filter = search_result_filter_factory.Create();

      for (var search_term_index = 0;
        search_term_index < search_terms.Count;
        search_term_index++)
      {
        // Skipping with continue still advances search_term_index, which keeps
        // substitute_with[search_term_index] aligned with the lookup row the term came from.
        if (string.IsNullOrEmpty(search_terms[search_term_index]))
        {
          continue;
        }

        var search_term =
          pattern_generator.Generate(search_terms[search_term_index]);
        // The generator can yield an empty pattern for a non-empty term; such terms are skipped
        // rather than searched.
        if (string.IsNullOrEmpty(search_term))
        {
          continue;
        }

        var skip_text_test =
          new TextContainsSkipString(_logger,
            discovery_profile.SkipWordsContaining, _placeholderReplacer);

        var ocr_search = new OcrRegexSearch(_logger);

        var partial_results = ocr_search.FindMatches(search_text_lines, search_term,
          search_direction, skip_regex, output_text_filter, skip_text_test);

        var results = search_result_filter.Apply(partial_results);

        foreach (var result in results)
        {
          // Substitution needs both a substitute list and the configured column. For example, a
          // row whose first column is "X1" and whose substitution column holds "Alpha" makes every
          // match of the "X1" term come back with Text "Alpha".
          if (substitute_with != null && !string.IsNullOrEmpty(discovery_profile
            .DiscoverySubstituteOdbcMatchWithColumn))
          {
            _logger.LogDebug(
              "Substituting search term match '{MatchText:l}' with '{ReplaceWith:l}'",
              result.Text, substitute_with[search_term_index]);
            result.Text = substitute_with[search_term_index];
          }

          yield return result;
        }
      }
    }

    /// <summary>
    /// Three sources are tried in order. Lookup rows are used directly as terms. V2 list lookups
    /// are written into TargetWordContentContains as comma-joined text. Otherwise the existing
    /// TargetWordContentContains string is used. It returns false when none yields terms.
    /// </summary>
    private bool GetSearchTerms(KfiFieldConfiguration field,
      DiscoveryProfileConfiguration discovery_profile,
      out List<string> search_terms,
      out List<string> substitute_with)
    {
      search_terms = null;
      substitute_with = null;

      if (discovery_profile.PopulateDiscoverySearchStringsUsingODBC)
      {
        if (discovery_profile.UseDiscoveryOdbcSearchStringsAsRegex
        || ! string.IsNullOrEmpty(discovery_profile.DiscoverySubstituteOdbcMatchWithColumn))
        {
          // Clearing the profile string here means the lookup rows are the only terms for this
          // branch; the profile's original content list is discarded.
          discovery_profile.TargetWordContentContains = string.Empty;
          var column_name_to_get_substitute = discovery_profile.DiscoverySubstituteOdbcMatchWithColumn;
          using (var search_terms_results = _searchTermsDataSourceLookup.Lookup(discovery_profile))
          {
            if (search_terms_results.RowsAffected > 0)
            {
              _logger.LogInformation(
                                "Using first column of ODBC search results as search terms");
              search_terms = search_terms_results.TextResults?.Select(
                column_values => column_values.FirstOrDefault()).ToList();
              if( !string.IsNullOrEmpty(column_name_to_get_substitute)) {
                // IndexOf gives -1 when the named column is absent, and the whole lookup is then
                // treated as failed rather than returning terms without substitutes.
                var column_index = search_terms_results.ColumnNames.ToList().IndexOf(column_name_to_get_substitute);
                if( column_index > -1) {
                  _logger.LogInformation("Getting substitution values from column '{ColumnName:l}'", column_name_to_get_substitute);
                  // Each row's value at the column's index becomes the substitute for the term
                  // taken from that same row's first column.
                  substitute_with = search_terms_results.TextResults?.Select(column_values => column_values.ElementAt(column_index)).ToList();
                } else {
                  _logger.LogWarning("Could not find substitution column '{ColumnName:l}' in ODBC search results", column_name_to_get_substitute);
                  return false;
                }
              }
              return true;
            }

            _logger.LogInformation(
              "Discovery field ODBC search strings lookup failed to return any rows");
            // A lookup with zero rows fails here, before the profile-string path below is reached.
            return false;
          }
        }

        if (discovery_profile.RebuildDiscoveryOdbcLookupList == OdbcLookupTypes.LookupListV2
           || discovery_profile.RebuildDiscoveryOdbcLookupList == OdbcLookupTypes.LookupListWithQuotesV2)
        {
          discovery_profile.TargetWordContentContains = string.Empty;
          using (var search_terms_results = _searchTermsDataSourceLookup.Lookup(discovery_profile))
          {
            if (search_terms_results.RowsAffected > 0)
            {
              var flattened_results = search_terms_results.FlattenedResults;
              // Null values become empty strings before quoting and joining. When FlattenedResults
              // is null, the profile string becomes empty, so the whitespace check below then
              // reports no search criteria.
              discovery_profile.TargetWordContentContains = string.Join(",",
                flattened_results?
                .ReplaceNullsWithEmpty()
                .SurroundWithQuotes("\"" )
                ?? Enumerable.Empty<string>());

              // Newlines are removed only from the logged copy; the profile value keeps them until
              // the split below.
              var cleansed = discovery_profile.TargetWordContentContains.Replace(System.Environment.NewLine, string.Empty);
              _logger.LogInformation(
                "Discovery field ODBC search strings lookup = {CleansedValue}", cleansed);
            }
            else
            {
              _logger.LogInformation(
                "Discovery field ODBC search strings lookup failed to return any rows");
              return false;
            }
          }
          
        }
      }

      // Reached after the V2 lookup, or when lookups are enabled but neither lookup branch
      // applies, or when they are disabled.
      if (!string.IsNullOrWhiteSpace(discovery_profile.TargetWordContentContains))
      {
        // Newlines are stripped before splitting on commas, so a list broken across lines still
        // splits only at its commas.
        var content_contains = discovery_profile.TargetWordContentContains
          .Replace(System.Environment.NewLine, string.Empty);
        search_terms = content_contains.SplitExtended(",", true).ReplaceNullsWithEmpty()
          .ToList();
        return true;
      }

      _logger.LogWarning("No search criteria found");
      return false;
    }
  }
}
