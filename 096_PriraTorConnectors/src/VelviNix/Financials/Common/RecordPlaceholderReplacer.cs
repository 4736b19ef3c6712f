using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

/// <summary>
/// Fills {Name} placeholders in a value format from one record: a property of the record (by name, ignoring case), one
/// of its additional properties, or {RecordCount}, the number of records being returned. Unknown names stay as written.
/// </summary>
public class RecordPlaceholderReplacer
{
    private static readonly Regex PLACEHOLDER = new("\\{(?<name>[^\\}]+)\\}");

    public object? Record { get; set; }

    public int RecordCount { get; set; }

    public string Replace(string format)
    {
        if (string.IsNullOrEmpty(format))
        {
            return format;
        }

        return PLACEHOLDER.Replace(format, match =>
        {
            string name = match.Groups["name"].Value;
            if (string.Equals(name, nameof(RecordCount), StringComparison.OrdinalIgnoreCase))
            {
                return RecordCount.ToString(CultureInfo.InvariantCulture);
            }
            return TryGetValue(name, out var value) ? Format(value) : match.Value;
        });
    }

    private bool TryGetValue(string name, out object? value)
    {
        value = null;
        if (Record is null)
        {
            return false;
        }
        // Interface records (the client's results) are read through their interfaces' properties.
        var property = new[] { Record.GetType() }.Concat(Record.GetType().GetInterfaces())
            .Select(type => type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase))
            .FirstOrDefault(found => found is not null && found.GetIndexParameters().Length == 0);
        if (property is not null)
        {
            value = property.GetValue(Record);
            return true;
        }
        if (Record is IAdditionalProperties { AdditionalProperties: { } additional }
            && additional.FirstOrDefault(pair => string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) is { Key: not null } entry)
        {
            value = entry.Value;
            return true;
        }
        return false;
    }

    private static string Format(object? value) => value switch
    {
        null => string.Empty,
        DateTime date => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        DateTimeOffset date => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? string.Empty,
    };
}
