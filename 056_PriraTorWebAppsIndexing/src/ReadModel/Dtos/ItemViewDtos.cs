using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

// Written for the build: the field views and names of a later read model that the indexing API's (024) search and
// next-item handlers read. This read model stores an item's fields as metadata values (a field key and its text
// value) and keeps no field definitions; the views over them are in ReadModelViews.

/// <summary>
/// The kind of a field in the field views. The read model stores every field value as text, so its views give
/// <see cref="Text"/>; the other kinds name the fields that the next-item navigation compares by number, by date,
/// or that the system sets.
/// </summary>
public enum FieldType
{
    Text = 0,
    System = 1,
    Double = 2,
    DateTime = 3
}

/// <summary>A field of the field view: a metadata key that some item has a value for.</summary>
public class FieldDto
{
    public string FieldName { get; set; }
    public FieldType FieldType { get; set; }
    /// <summary>The date format of a date field (1: day/month/year); null for the other kinds.</summary>
    public int? DateFormat { get; set; }
}

/// <summary>One item's value of one field, from the item's metadata values.</summary>
public class ItemFieldDto
{
    public Guid ItemId { get; set; }
    public ItemDto Item { get; set; }
    public FieldDto Field { get; set; }
    public string Value { get; set; }

    /// <summary>The value as a number, or null where it is none.</summary>
    public double? TypedValueAsDouble() =>
        double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : null;

    /// <summary>The value as a date in the field's date format, or null where it is none.</summary>
    public DateTime? TypedValueAsDateTime() => ItemMetadata.ParseDate(Value, Field?.DateFormat);
}

/// <summary>An item's metadata by field key, read from its metadata values.</summary>
public class ItemMetadata
{
    private readonly IEnumerable<MetadataValueDto> _values;

    public ItemMetadata(IEnumerable<MetadataValueDto> values) => _values = values ?? Enumerable.Empty<MetadataValueDto>();

    /// <summary>The item's value for the field key; null where it has none.</summary>
    public object this[string key] => _values.FirstOrDefault(v => v.FieldKey == key)?.FieldValue;

    /// <summary>
    /// The value for the key as a <typeparamref name="T"/>, read with the invariant culture; dates in the given date
    /// format (1: day/month/year). The default of <typeparamref name="T"/> where the item has no value.
    /// </summary>
    public T As<T>(string key, int? dateFormat = null)
    {
        var value = this[key] as string;
        if (string.IsNullOrEmpty(value))
        {
            return default;
        }

        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type == typeof(DateTime))
        {
            return (T)(object)ParseDate(value, dateFormat).GetValueOrDefault();
        }

        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The item's values as "key=value" pairs in key order, so two items' metadata can be compared as text.</summary>
    public override string ToString() =>
        string.Join(";", _values.OrderBy(v => v.FieldKey, StringComparer.Ordinal).Select(v => v.FieldKey + "=" + v.FieldValue));

    internal static DateTime? ParseDate(string value, int? dateFormat)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        return dateFormat == 1
            ? DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var exact) ? exact : null
            : DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;
    }
}

/// <summary>
/// The pre-processor states that the indexing API's search compares with a pre-processor's status: a processing run
/// is one this read model stores as Running.
/// </summary>
public static class PreProcessorState
{
    public const PreProcessing.Status Processing = PreProcessing.Status.Running;
}
