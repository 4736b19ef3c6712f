/*
 * A request header owned by a job, with the same IRequestHeader shape as project headers.
 * CreateNew gives it a fresh Id. CloneAsNew copies it under a new Id for another job, which is how
 * Job.CloneAsNew copies each of its headers.
 */
using System;

namespace PriraTor.RestSync.Domain.Entities;

public class JobRequestHeader : Entity, IRequestHeader
{
    public Guid JobId { get; set; }

    public string Name { get; set; }

    public string Value { get; set; }

    public bool Enabled { get; set; }

    #pragma warning disable CS8618
    private JobRequestHeader() { }
    #pragma warning restore CS8618

    public JobRequestHeader(Guid id, Guid job_id, string name)
    {
        Id = id;
        JobId = job_id;
        Name = name;
    }

    public static JobRequestHeader CreateNew(Guid job_id, string name)
    {
        return new(Guid.NewGuid(), job_id, name);
    }

    public JobRequestHeader DeepClone()
    {
        // A shallow copy is complete here, because all members are strings, Guids or bool.
        return (JobRequestHeader)MemberwiseClone();
    }

    public JobRequestHeader CloneAsNew(Guid job_id)
    {
        var clone = DeepClone();
        clone.Id = Guid.NewGuid();
        clone.JobId = job_id;
        return clone;
    }
}
