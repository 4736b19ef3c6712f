/*
 * Holds the settings handed to a regex editing dialog, filled by one of two constructors: one
 * takes a list of replacement pairs, the other a single find pattern with a backwards-search flag.
 * Properties the chosen constructor does not set keep their defaults.
 */
using System.Collections.Generic;

namespace PriraTor.Desktop.Dialogs;

internal class RegexEditOptions
{
    public RegexModes Mode { get; set; }
    public LineEndings LineEnding { get; set; }

    public string SampleInput { get; set; }
    public bool UseRegexChecked { get; set; }
    public List<string> ReplaceRegexPairs { get; set; }
    public string FindRegex { get; set; }
    public bool SearchBackwards { get; set; }

    /// <summary>
    /// FindRegex stays null and SearchBackwards false after this constructor.
    /// </summary>
    public RegexEditOptions(
        RegexModes mode,
        string sample_input,
        bool use_regex_checked,
        List<string> replace_regex_pairs, LineEndings line_ending)
    {
        Mode = mode;
        SampleInput = sample_input;
        UseRegexChecked = use_regex_checked;
        // The caller's list is stored by reference, so later changes to it show here.
        ReplaceRegexPairs = replace_regex_pairs;
        LineEnding = line_ending;
    }

    /// <summary>
    /// ReplaceRegexPairs stays null after this constructor.
    /// </summary>
    public RegexEditOptions(
        RegexModes mode,
        string sample_input,
        bool use_regex_checked,
        string find_regex,
        bool search_backwards,
        LineEndings line_ending)
    {
        Mode = mode;
        SampleInput = sample_input;
        UseRegexChecked = use_regex_checked;
        FindRegex = find_regex;
        SearchBackwards = search_backwards;
        LineEnding = line_ending;
    }
}
