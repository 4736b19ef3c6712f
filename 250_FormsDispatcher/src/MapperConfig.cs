/*
 * Plain settable data shapes for a mapping setup: target page, campaign and share link ids, a
 * generated URL and the list of field mappings.
 */
using System.Collections.Generic;

namespace Forms_Dispatcher
{
    public class FieldMapping()
    {
        public string? ColumnName { get; set; }

        public string? TargetField { get; set; }

        public string? StaticValue { get; set; }

        /// <summary>
        /// A new mapping reads from a CSV column unless its type is changed.
        /// </summary>
        public MappingSourceTypes Type { get; set; } = MappingSourceTypes.CsvColumn;
    }

    public class MapperConfig()
    {
        public string? TargetPageId { get; set; } = null;

        public string? TargetCampaignId { get; set; } = null;

        public string? TargetShareLinkId { get; set; } = null;

        public string? GeneratedUrl { get; set; } = null;

        public List<FieldMapping> FieldMappings { get; set; } = new();
    }
}
