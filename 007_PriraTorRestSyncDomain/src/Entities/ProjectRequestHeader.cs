/*
 * A request header owned by a project, with the same IRequestHeader shape as job headers.
 * CreateNew gives it a fresh Id. CloneAsNew copies it under a new Id for another project, which is
 * how Project.CloneAsNew copies each of its headers.
 */
using System;

namespace PriraTor.RestSync.Domain.Entities;

public class ProjectRequestHeader : Entity, IRequestHeader
{
    public Guid ProjectId { get; set; }

    public string Name { get; set; }

    public string Value { get; set; }

    public bool Enabled { get; set; }

    #pragma warning disable CS8618
    private ProjectRequestHeader() { }
    #pragma warning restore CS8618

    public ProjectRequestHeader(Guid id, Guid project_id, string name)
    {
        Id = id;
        ProjectId = project_id;
        Name = name;
    }

    public static ProjectRequestHeader CreateNew(Guid project_id, string name)
    {
        return new(Guid.NewGuid(), project_id, name);
    }

    public ProjectRequestHeader DeepClone()
    {
        return (ProjectRequestHeader)MemberwiseClone();
    }

    public ProjectRequestHeader CloneAsNew(Guid project_id)
    {
        var clone = DeepClone();
        // The new Id makes the copy a separate entity from the header it came from.
        clone.Id = Guid.NewGuid();
        clone.ProjectId = project_id;
        return clone;
    }
}
