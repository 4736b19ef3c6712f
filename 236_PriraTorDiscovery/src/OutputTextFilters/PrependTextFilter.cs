/*
 * Prepends configured text to the input. The text goes through the placeholder replacer on every
 * call, so placeholders are resolved when filtering happens, not at construction.
 */
using PriraTor.Placeholders;


namespace PriraTor.Discovery.OutputTextFilters;

public class PrependTextFilter : IOutputTextFilter
{
    private readonly string _prependText;
    private readonly PlaceholderReplacer _placeholderReplacer;

    public PrependTextFilter(string prepend_text, PlaceholderReplacer placeholder_replacer)
    {
        _prependText = prepend_text;
        _placeholderReplacer = placeholder_replacer;
    }

    public string Filter(string input)
    {
        return _placeholderReplacer.Replace(_prependText) + input;
    }
}
