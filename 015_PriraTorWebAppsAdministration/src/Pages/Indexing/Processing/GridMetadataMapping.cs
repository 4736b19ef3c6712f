/*
 * Links a grid field, named by FieldId and SourceId, to a list of per-column MetadataMapping
 * rules.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class GridMetadataMapping
    {
        public string FieldId { get; set; }
        public string SourceId { get; set; }
        public List<MetadataMapping> ColumnMappings { get; set; }
    }
}
