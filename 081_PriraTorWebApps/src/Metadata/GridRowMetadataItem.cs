/*
 * Holds one grid row as a list of metadata items. Add keeps column ids unique, and Clone copies
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Metadata.Formatting;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Metadata;

public class GridRowMetadataItem
{
    private List<IMetaDataItem> _columns;
    public ICollection<IMetaDataItemAttribute> Attributes { get; set; } = [];

    private GridRowMetadataItem() { }

    /// <summary>
    /// The row is copied into a new list and taken as given, without the duplicate-id check that
    /// Add applies.
    /// </summary>
    public GridRowMetadataItem(IEnumerable<IMetaDataItem> row)
    {
        _columns = row.ToList();
    }

    public IEnumerable<IMetaDataItem> Columns => _columns;

    public void Add(IMetaDataItem item)
    {
        if (_columns.Any(c => c.Id == item.Id))
        {
            throw new ArgumentException("Column already exists", nameof(item));
        }

        _columns.Add(item);
    }

    public void Remove(string id)
    {
        // Removes every column with that id; an unknown id leaves the row unchanged.
        _columns.RemoveAll(c => c.Id == id);
    }

    public object Clone()
    {
        return new GridRowMetadataItem
        {
            _columns = _columns.ToList()!,
        };
    }
}
