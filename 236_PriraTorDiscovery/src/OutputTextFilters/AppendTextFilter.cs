/*
 * Appends configured text to the input. The text goes through the placeholder replacer on every
 * call, so placeholders are resolved when filtering happens, not at construction.
 */
using PriraTor.Placeholders;


namespace PriraTor.Discovery.OutputTextFilters;

public class AppendTextFilter : IOutputTextFilter
{
    private readonly string _appendText;
    private readonly PlaceholderReplacer _placeholderReplacer;

    public AppendTextFilter(string append_text, PlaceholderReplacer placeholder_replacer)
    {
        _appendText = append_text;
        _placeholderReplacer = placeholder_replacer;
    }

    public string Filter(string input)
    {
        return input + _placeholderReplacer.Replace(_appendText);
    }
}
