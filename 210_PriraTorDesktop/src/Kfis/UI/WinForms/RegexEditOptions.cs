/*
 * Bundles the settings for a regex editing session in one of two shapes: replace, with a list of
 * patterns, or find, with one pattern and a search direction. Each constructor sets the other
 * shape's field to an empty value, so neither FindRegex nor ReplaceRegexPairs starts null.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class RegexEditOptions
{
    public RegexModes Mode { get; set; }
    public LineEndings LineEnding { get; set; }
    public string SampleInput { get; set; }
    public bool UseRegexChecked { get; set; }
    public List<string> ReplaceRegexPairs { get; set; }
    public string FindRegex { get; set; }
    public bool SearchBackwards { get; set; }

    public RegexEditOptions(RegexModes mode, string sample_input, bool use_regex_checked, List<string> replace_regex_pairs, LineEndings line_ending)
    {
        Mode = mode;
        SampleInput = sample_input;
        UseRegexChecked = use_regex_checked;
        ReplaceRegexPairs = replace_regex_pairs;
        LineEnding = line_ending;
        FindRegex = string.Empty;
    }

    /// <summary>
    /// This is the only constructor that sets SearchBackwards; the replace constructor leaves it
    /// false.
    /// </summary>
    public RegexEditOptions(RegexModes mode, string sample_input, bool use_regex_checked, string find_regex, bool search_backwards, LineEndings line_ending)
    {
        Mode = mode;
        SampleInput = sample_input;
        UseRegexChecked = use_regex_checked;
        FindRegex = find_regex;
        SearchBackwards = search_backwards;
        LineEnding = line_ending;
        ReplaceRegexPairs = new List<string>();
    }
}
