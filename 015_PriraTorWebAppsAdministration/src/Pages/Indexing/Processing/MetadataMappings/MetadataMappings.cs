/*
 * Metadata value transforms stored as settings: each map subclass overrides Transform to turn one
 * optional string into another. Most maps pass the input to a StringHelper method, while the two
 * replace maps hold their own search and replacement text and check their inputs first. Enabled
 * defaults to true but is not read by any Transform shown here. The XmlInclude list lets
 * XmlSerializer handle the subclasses through MetadataMapBase-typed values.
 */
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing.MetadataMappings;

[XmlInclude(typeof(MetadataRemoveAlphaMap))]
[XmlInclude(typeof(MetadataRemoveAlphaNumericMap))]
[XmlInclude(typeof(MetadataRemoveLineBreaksMap))]
[XmlInclude(typeof(MetadataRemovePeriodMap))]
[XmlInclude(typeof(MetadataRemovePunctuationIgnorePeriodMap))]
[XmlInclude(typeof(MetadataRemovePunctuationMap))]
[XmlInclude(typeof(MetadataRemoveSpacesMap))]
[XmlInclude(typeof(MetadataRemoveNumericMap))]
[XmlInclude(typeof(MetadataRemoveSpacesMap))]
[XmlInclude(typeof(MetadataRemoveSymbolsMap))]
[XmlInclude(typeof(MetadataReplaceRegexMap))]
[XmlInclude(typeof(MetadataReplaceStringMap))]
public abstract class MetadataMapBase
{
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Takes and returns string? so that null can pass through; the replace maps return null or
    /// empty input unchanged.
    /// </summary>
    public abstract string? Transform(string? input);
}

public class MetadataRemoveAlphaMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemoveAlpha(input);
}

public class MetadataRemoveAlphaNumericMap : MetadataMapBase
{
    /// <summary>
    /// Applies RemoveAlpha first, then RemoveNumeric to that result.
    /// </summary>
    public override string? Transform(string? input) =>
        StringHelper.RemoveNumeric(StringHelper.RemoveAlpha(input));
}

public class MetadataRemoveLineBreaksMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemoveLineBreaks(input);
}

public class MetadataRemoveNumericMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemoveNumeric(input);
}

public class MetadataRemovePeriodMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemovePeriod(input);
}

public class MetadataRemovePunctuationIgnorePeriodMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemovePunctuationIgnorePeriod(input);
}

public class MetadataRemovePunctuationMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemovePunctuation(input);
}

public class MetadataRemoveSpacesMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemoveSpaces(input);
}

public class MetadataRemoveSymbolsMap : MetadataMapBase
{
    public override string? Transform(string? input) =>
        StringHelper.RemoveSymbols(input);
}

public class MetadataReplaceRegexMap : MetadataMapBase
{
    public string? SearchRegex { get; set; }
    public string? ReplaceText { get; set; }

    public override string? Transform(string? input)
    {
        // The input comes back as is when it is null or empty, or when no pattern is set, so a
        // blank SearchRegex makes this map do nothing.
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(SearchRegex))
            return input;

        // A null ReplaceText becomes empty, so matches are deleted: the pattern \d+ on "A12B3"
        // gives "AB". The replacement follows .NET substitution rules, so $1 inserts group one,
        // and a malformed pattern makes Regex.Replace throw ArgumentException.
        return Regex.Replace(input, SearchRegex, ReplaceText ?? string.Empty);
    }
}

public class MetadataReplaceStringMap : MetadataMapBase
{
    public string? SearchText { get; set; }
    public string? ReplaceText { get; set; }

    public override string? Transform(string? input)
    {
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(SearchText))
            return input;

        // Matches case-insensitively under the invariant culture: SearchText "inv" with
        // ReplaceText "INV" turns "Inv-1 inv" into "INV-1 INV". A null ReplaceText removes the
        // matches.
        return input.Replace(SearchText, ReplaceText, StringComparison.InvariantCultureIgnoreCase);
    }
}
