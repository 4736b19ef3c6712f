/*
 * Turns a regex match over the joined OCR text into a DiscoverResult. It maps the match to a run
 * of word indexes, fetches those words from the OCR lines, and filters the matched text for
 * output. Word positions line up only if the search text is the newline-joined text of these same
 * lines.
 */
using System.Text.RegularExpressions;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Recognition.Text;


namespace PriraTor.Discovery.RegexFind;

internal sealed class DiscoverResultExtractor
{
    private readonly OcrLineList _searchTextLines;
    private readonly string _searchText;
    private readonly IOutputTextFilter _outputTextFilter;

    public DiscoverResultExtractor(OcrLineList search_text_lines, string search_text, IOutputTextFilter output_text_filter)
    {
        _searchTextLines = search_text_lines;
        _searchText = search_text;
        _outputTextFilter = output_text_filter;
    }

    public DiscoverResult ExtractFromMatch(Match find_match)
    {
        // The match is split on whitespace only to count its words. Leading or trailing whitespace
        // leaves an empty first or last entry, which the steps below remove.
        var materialisedResults = new List<string>(Regex.Split(Regex.Replace(find_match.Value, @"\n",
            " ", RegexOptions.IgnoreCase), @"\s+"));

        var wordIndexOfMatchStart = FindWordIndexOfMatch.Find(_searchText, find_match);

        // If the text is "xy ab cd" and the match is " ab cd" at index 2, Find returns 0, and the
        // leading space moves the start to word 1, "ab".
        if (Regex.IsMatch(find_match.Value, @"^\s", RegexOptions.IgnoreCase))
        {
            materialisedResults.RemoveAt(0);
            wordIndexOfMatchStart++;
        }

        // The count is taken before any trailing entry is removed, which is why the trailing case
        // below decrements the end. In the example above, the end is 1 + 2 - 1 = 2, "cd".
        var wordIndexOfMatchEnd = wordIndexOfMatchStart + materialisedResults.Count - 1;
        if (Regex.IsMatch(find_match.Value, @"\s$", RegexOptions.IgnoreCase))
        {
            materialisedResults.RemoveAt(materialisedResults.Count - 1);
            wordIndexOfMatchEnd--;
        }

        var list = new List<RecognitionWord>();
        var wordNum = wordIndexOfMatchStart;
        while (wordNum <= wordIndexOfMatchEnd)
        {
            list.Add(_searchTextLines.GetWord(wordNum));
            wordNum++;
        }

        // The output uses the raw match value, including any edge whitespace, not the fetched
        // words.
        var filteredOutput = _outputTextFilter.Filter(find_match.Value);
        return new DiscoverResult(list.ToArray(), filteredOutput, wordIndexOfMatchStart);
    }
}
