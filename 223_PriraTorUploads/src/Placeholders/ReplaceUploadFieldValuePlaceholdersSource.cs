/*
 * Supplies upload field values for placeholders, either by position from CSV data or by path from
 * an XML record. CSV values come from an explicit list if one was given, otherwise from the record
 * when it is a CsvRecordEntry. XML lookups return null unless the record is an XmlRecordEntry.
 */
using PriraTor.Configuration.Models;
using static PriraTor.Uploads.InputData.CsvIndexFile;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Uploads.Placeholders;

public class ReplaceUploadFieldValuePlaceholdersSource
{
    private readonly IUploadIndexRecord _record;
    private readonly IEnumerable<string> _csvFieldValues;
    private string[] _csvValues;

    public ReplaceUploadFieldValuePlaceholdersSource(IUploadIndexRecord record)
    {
        _record = record;
    }

    public ReplaceUploadFieldValuePlaceholdersSource(IEnumerable<string> csv_field_values)
    {
        _csvFieldValues = csv_field_values.ToArray();
    }

    private string[] CsvValues
    {
        get
        {
            // Built on first use and cached; when neither source is available it becomes an empty
            // array, so CsvValue then returns null for every index.
            return _csvValues ??= (_csvFieldValues ?? (_record as CsvRecordEntry)?.CsvValues ?? []).ToArray();
        }
    }

    public string CsvValue(int index)
    {
        // Out-of-range indexes, negative ones included, give null instead of throwing.
        if (index < 0 || index >= CsvValues.Length)
        {
            return null;
        }

        return CsvValues[index];
    }

    public string XmlValue(UploadFieldSources xml_reference_type, string xml_path)
    {
        return (_record as InputData.XmlIndexFile.XmlRecordEntry)?.GetValue(xml_reference_type, xml_path);
    }
}
