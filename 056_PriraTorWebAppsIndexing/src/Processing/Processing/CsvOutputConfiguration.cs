/*
 * Holds CSV output settings: a header flag that defaults to true and an ordered list of field
 * key-value pairs.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    public class CsvOutputConfiguration
    {
        public bool IncludeHeader { get; set; } = true;

        public List<KeyValuePair<string, string>> FieldConfiguration { get; set; }
    }
}
