/*
 * One record of an index file: a description, a flag for whether it can be ignored, its raw CSV
 * values, and value lookups chosen by a field source.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Uploads
{
    public interface IUploadIndexRecord
    {
        IUploadIndexFile IndexFile { get; }
        bool CanIgnore { get; }
        string Description { get; }

        IEnumerable<IUploadIndexRecord> GetXmlRecords(UploadFieldSources value_source, string xml_mapping);
        /// <summary>
        /// A single call takes every lookup input (static value, CSV column index, XML mapping)
        /// together with a placeholder replacer, and the value source decides which input applies.
        /// </summary>
        string GetValue(UploadFieldSources value_source, string static_value, int csv_column_index,
            string xml_mapping, PlaceholderReplacer placeholder_replacer);
        IEnumerable<string> CsvValues { get; }
    }
}
