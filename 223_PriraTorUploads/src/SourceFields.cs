/*
 * Pairs a list of field names with the current record's values, and converts placeholder text
 * between long and short forms using those names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PriraTor.Uploads.Placeholders;

namespace PriraTor.Uploads;

public class SourceFields
{
    private readonly IReadOnlyList<string> _fieldNames;
    private readonly string[] _fieldValues;

    public IUploadIndexRecord CurrentRecord { get; }

    public IReadOnlyList<string> FieldNames => _fieldNames;

    public IReadOnlyList<string> FieldValues => _fieldValues;

    public SourceFields(IReadOnlyList<string> field_names, IUploadIndexRecord current_record)
    {
        CurrentRecord = current_record;
        _fieldNames = field_names ?? throw new ArgumentNullException(nameof(field_names));
        // Values are sized to the names: surplus record values are dropped and missing ones stay
        // null, so three names with five values keep the first three.
        _fieldValues = new string[_fieldNames.Count];
        // A null record or null value list leaves every value null.
        if (CurrentRecord?.CsvValues != null)
        {
            var values = CurrentRecord.CsvValues.ToArray();
            Array.Copy(values, _fieldValues, Math.Min(values.Count(), _fieldValues.Length));
        }
    }

    [return: NotNullIfNotNull(nameof(current_text))]
    public string ConvertToLongUploadPlaceholderFormat(string current_text)
    {
        return UploadPlaceholderConverter.ToLongFormat(current_text, _fieldNames);
    }

    [return: NotNullIfNotNull(nameof(current_text))]
    public string ConvertToShortUploadPlaceholderFormat(string current_text)
    {
        return UploadPlaceholderConverter.ToShortFormat(current_text, _fieldNames);
    }
}
