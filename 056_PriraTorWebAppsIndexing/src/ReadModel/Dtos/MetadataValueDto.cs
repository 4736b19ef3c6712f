/*
 * One metadata key and value of an item, both stored as strings; an item holds many of these.
 */
using System;
namespace PriraTor.WebApps.Indexing.ReadModel.Dtos;

public class MetadataValueDto
{
    
    public Guid Id { get; set; }
    
    public ItemDto Item { get; set; }
    
    public Guid ItemId { get; set; }

    public string FieldKey { get; set; }
    public string FieldValue { get; set; }

}
