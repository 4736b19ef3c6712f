using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Metadata.Values
{
    /// <summary>
    /// Kept for stored data; clone, merge and the value check still handle it, but flatten does not.
    /// </summary>
    [Obsolete("Use Collection metadata item containing objects")]
    public class GridMetadataItem : IMetaDataItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ICollection<GridRowMetadataItem> Rows { get; set; } = new List<GridRowMetadataItem>();
        public ICollection<IMetaDataItemAttribute> Attributes { get; internal set; } = new List<IMetaDataItemAttribute>();
    }

    /// <summary>
    /// Clone copies only the column list; the column items themselves are shared.
    /// </summary>
    public class GridRowMetadataItemModel
    {
        public IEnumerable<IMetaDataItem> Columns { get; set; }

        public object Clone()
        {
            return new GridRowMetadataItemModel() { Columns = Columns.ToList() };
        }
    }

}
