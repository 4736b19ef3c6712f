using System.Linq;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.ReadModel;

/// <summary>
/// Written for the build: the views of a later read model that the indexing API's (024) next-item navigation
/// queries, over what this read model stores. They are queries (no tables of their own), so a query over them is
/// translated to SQL on each of the read contexts.
/// </summary>
public static class ReadModelViews
{
    /// <summary>
    /// The items with their file, claim and metadata values, and their file's name and size as the item's
    /// <see cref="ItemDto.Name"/> and <see cref="ItemDto.Size"/>. Untracked: it is for reading.
    /// </summary>
    public static IQueryable<ItemDto> ItemsView(this IndexingReadContext context) =>
        context.Items.AsNoTracking().Select(i => new ItemDto
        {
            Id = i.Id,
            File = i.File,
            Added = i.Added,
            InQueueSince = i.InQueueSince,
            Modified = i.Modified,
            Version = i.Version,
            QueueId = i.QueueId,
            Status = i.Status,
            Claimed = i.Claimed,
            ParentItemId = i.ParentItemId,
            Indexed = i.Indexed,
            MetadataValues = i.MetadataValues,
            Name = i.File.Name,
            Size = i.File.Size
        });

    /// <summary>The fields that items have values for: each metadata key once, as text fields.</summary>
    public static IQueryable<FieldDto> FieldView(this IndexingReadContext context) =>
        context.MetadataValues.Select(m => m.FieldKey).Distinct()
            .Select(key => new FieldDto { FieldName = key, FieldType = FieldType.Text });

    /// <summary>Each item's value of each field, from the items' metadata values.</summary>
    public static IQueryable<ItemFieldDto> ItemFieldView(this IndexingReadContext context) =>
        context.MetadataValues.Select(m => new ItemFieldDto
        {
            ItemId = m.ItemId,
            Item = m.Item,
            Value = m.FieldValue,
            Field = new FieldDto { FieldName = m.FieldKey, FieldType = FieldType.Text }
        });

    /// <summary>The items that have no field values, as rows without a field or value.</summary>
    public static IQueryable<ItemFieldDto> ItemNotFieldView(this IndexingReadContext context) =>
        context.Items.Where(i => !i.MetadataValues.Any())
            .Select(i => new ItemFieldDto { ItemId = i.Id, Item = i });
}
