/*
 * Maps one item property from a job's source data to a table column, with its data type and
 * constraints. CreateNew assigns a fresh Id, and CloneAsNew copies the mapping to another job.
 */
using System;

namespace PriraTor.RestSync.Domain.Entities;

public class ItemPropertyColumnMapping : Entity
{
    public Guid JobId { get; set; }

    public string ItemProperty { get; set; }

    public string ColumnName { get; set; }

    public string DataType { get; set; }

    public string Constraints { get; set; }

    #pragma warning disable CS8618
    private ItemPropertyColumnMapping() { }
    #pragma warning restore CS8618

    public ItemPropertyColumnMapping(Guid id, Guid job_id)
    {
        Id = id;
        JobId = job_id;
    }

    public static ItemPropertyColumnMapping CreateNew(Guid job_id)
    {
        return new ItemPropertyColumnMapping(Guid.NewGuid(), job_id);
    }

    public ItemPropertyColumnMapping DeepClone()
    {
        // A shallow copy is complete here, because every member is a string or a Guid.
        return (ItemPropertyColumnMapping)MemberwiseClone();
    }

    public ItemPropertyColumnMapping CloneAsNew(Guid job_id)
    {
        var clone = DeepClone();
        // The new Id makes the copy a separate entity from the mapping it came from.
        clone.Id = Guid.NewGuid();
        clone.JobId = job_id;
        return clone;
    }
}
