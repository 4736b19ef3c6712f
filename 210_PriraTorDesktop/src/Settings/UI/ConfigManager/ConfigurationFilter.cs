/*
 * Decides whether a name or value string matches the filter text, under the chosen filter mode and
 * case sensitivity.
 */
using System;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
  internal class ConfigurationFilter
  {
    private readonly string _text;
    private readonly bool _includeValue;
    private readonly bool _includeName;
    private readonly bool _exactMatch;
    private readonly StringComparison _comparison;

    public ConfigurationFilter(string text,
                               FilterOptions options,
                               bool case_sensitive)
    {
      _text = text;
      _includeValue = (options & FilterOptions.Value) == FilterOptions.Value;
      _includeName = (options & FilterOptions.Name) == FilterOptions.Name;
      _exactMatch = (options & FilterOptions.ExactMatch) == FilterOptions.ExactMatch;

      // Both comparisons are ordinal: with case sensitivity off, "port" matches within
      // "ServerPort"; with it on, it does not.
      _comparison = case_sensitive ?
              StringComparison.Ordinal :
              StringComparison.OrdinalIgnoreCase;
    }

    public bool NameMatches(string name)
    {
      return _includeName && ItemMatches(name);
    }

    public bool ValueMatches(string value)
    {
      return _includeValue && ItemMatches(value);
    }

    private bool ItemMatches(string value)
    {
      // Without ExactMatch any substring counts; with it, "80" matches "80" but not "8080".
      if (!_exactMatch)
        return value.IndexOf(_text, _comparison) > -1;
      else
        return string.Equals(value, _text, _comparison);
    }
  }
}
