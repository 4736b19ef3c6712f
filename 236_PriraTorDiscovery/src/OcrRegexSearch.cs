/*
 * Runs a case-insensitive find regex over the text of an OCR line list and turns each surviving
 * match into a DiscoverResult holding the recognition words it covers. Matches that overlap any
 * skip regex match, or that the optional contains-skip check rejects, are dropped. Word positions
 * come from FindWordIndexOfMatch and are used to fetch words from the same line list, so the words
 * in GetText and the GetWord indexes must line up. Any exception is logged, and the matches built
 * so far are returned.
 */
using System.Text.RegularExpressions;
using PriraTor.Primitives.Extensions;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Recognition.Discovery;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery;

public class OcrRegexSearch
{
    // ReSharper disable once InconsistentNaming
    private static readonly TimeSpan MatchTimeout = TimeSpan.FromSeconds(30);

    private readonly ILogger _logger;

    public OcrRegexSearch(ILogger logger)
    {
        _logger = logger;
    }

    public DiscoverResult[] FindMatches(OcrLineList search_text_lines, string find_regex, SearchDirections search_direction, string skip_regex, IOutputTextFilter output_text_filter, TextContainsSkipString contains_skip_string = null)
    {
        var found_matches = new List<DiscoverResult>();

        try
        {
            var search_text = search_text_lines.GetText();

            _logger.LogInformation("Detecting find regex matches in search text");
            // ReSharper disable once AssignNullToNotNullAttribute
            var matches = Regex.Matches(search_text, find_regex, RegexOptions.IgnoreCase, MatchTimeout)
                .OfType<Match>();

            MatchCollection skip_regex_matches = null;
            // A null, empty or whitespace skip regex turns skip filtering off.
            if (!string.IsNullOrWhiteSpace(skip_regex))
            {
                _logger.LogInformation("Detecting skip regex matches in search text");
                // ReSharper disable once AssignNullToNotNullAttribute
                skip_regex_matches = Regex.Matches(search_text, skip_regex, RegexOptions.IgnoreCase, MatchTimeout);
            }

            //Sort matches on position, depending on desired search direction
            switch (search_direction)
            {
                // Other direction values keep the order Regex.Matches yields, which is left to
                // right.
                case SearchDirections.Up:
                    matches = matches.OrderByDescending(match => match.Index);
                    break;
                case SearchDirections.Down:
                    matches = matches.OrderBy(match => match.Index);
                    break;
            }

            foreach (var match in matches)
            {
                var discard = false;

                //Check for any skip regex matches overlapping with the find regex match
                if (skip_regex_matches != null)
                {
                    // Every skip match is tested against every find match, so the cost grows with
                    // the product of the two counts.
                    foreach (Match skip_match in skip_regex_matches)
                    {
                        if (RegexMatchesOverlap(skip_match, match))
                        {
                            _logger.LogInformation("Skipping regex match: {MatchText}", match.Value);
                            discard = true;
                            break;
                        }
                    }
                }

                //Custom "contains skip string / regex"
                if (contains_skip_string?.Evaluate(match.Value) == true)
                {
                    discard = true;
                }

                if (!discard)
                {
                    //Find words and word indexes that the regex match covers
                    var words_text = new List<string>(Regex.Split(Regex.Replace(match.Value, @"\n", " ", RegexOptions.IgnoreCase), @"\s+"));
                    var found_at_word = FindWordIndexOfMatch.Find(search_text, match); //index #
                    // A match that starts on whitespace splits with an empty first entry and
                    // begins on the separator after the previous word; in "ab foo bar" the match "
                    // foo" sits at index 2, Find returns 0, and the increment points at "foo",
                    // word 1.
                    if (Regex.IsMatch(match.Value, @"^\s", RegexOptions.IgnoreCase))
                    {
                        words_text.RemoveAt(0);
                        ++found_at_word; //index# = count-1
                    }
                    // Index of the last covered word: "foo bar" starting at word 1 has two
                    // entries, giving 1 + 1 = 2.
                    var success_at_word = found_at_word + (words_text.Count - 1); //index# = count-1
                    // Trailing whitespace leaves an empty last entry that would stretch the range
                    // one word too far; "foo bar " from word 1 gives three entries, so the end is
                    // pulled back from 3 to 2.
                    if (Regex.IsMatch(match.Value, @"\s$", RegexOptions.IgnoreCase))
                    {
                        words_text.RemoveAt(words_text.Count - 1);
                        --success_at_word; //index# = count-1
                    }

                    var match_words = new List<RecognitionWord>();
                    // The range is inclusive, so every covered word is fetched by its index in the
                    // line list.
                    for (int i = found_at_word; i <= success_at_word; i++)
                        match_words.Add(search_text_lines.GetWord(i));

                    //Apply filter to display text
                    var filtered_match_text = output_text_filter.Filter(match.Value);

                    //Build a search result
                    var result = new DiscoverResult(match_words.ToArray(), filtered_match_text, found_at_word);
                    found_matches.Add(result);
                }

            }
        }
        catch (Exception exception)
        {
            // A bad pattern or a regex timeout after 30 seconds ends up here, and results already
            // in found_matches are still returned.
            _logger.LogError(exception, exception.ToString());
        }

        return found_matches.ToArray();
    }

    /// <summary>
    /// Do 2 regex matches overlap / intersect, in any direction?
    /// Taken from: https://stackoverflow.com/a/325964
    /// </summary>
    private static bool RegexMatchesOverlap(Match match1, Match match2)
    {
        var overlap = false;
        var r1_start = match1.Index;
        // Ends are the positions of the last character, not one past it.
        var r1_end = match1.Index + match1.Length - 1;
        var r2_start = match2.Index;
        var r2_end = match2.Index + match2.Length - 1;

        if (r2_start.IsBetween(r1_start, r1_end)) //1st char included
        {
            overlap = true;
        }
        else if (r2_end.IsBetween(r1_start, r1_end)) //Last char included
        {
            overlap = true;
        }
        else if (r1_start.IsBetween(r2_start, r2_end)) //1st char included (inverse direction)
        {
            // Catches a skip match lying wholly inside the find match, such as skip 5..7 within
            // find 2..11, where neither end of the find match falls in the skip range.
            overlap = true;
        }

        return overlap;
    }
}
