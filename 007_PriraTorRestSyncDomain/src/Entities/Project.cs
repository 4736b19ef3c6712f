using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.RestSync.Domain.Entities;

/// <summary>
/// Root of the model: it owns sign-in, headers, jobs and schedules, and supplies the base address
/// and database connection to its jobs.
/// </summary>
public class Project : Entity
{
    public string Name { get; set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// Root to be used for while building the url if the API call. For example if the
    /// base address is http://base.com/api/v1 and the <see cref="Job.ApiPath"/> was v1/People, the
    /// url to the source would be http://base.com/api/v1/v1/People.
    /// </summary>
    public string BaseAddress { get; set; }

    /// <summary>
    /// Auth profile to be used when any jobs using REST source type are run.
    /// </summary>
    public AuthenticationProfile Authentication { get; set; }

    public string DbConnectionString {  get; set; }

    /// <summary>
    /// These headers will be added to the request to the source server.
    /// </summary>
    public ICollection<ProjectRequestHeader> RequestHeaders { get; set; }

    public ICollection<Job> Jobs { get; set; }

    public ICollection<Schedule> Schedules { get; set; }

    #pragma warning disable CS8618
    private Project() { }
    #pragma warning restore CS8618

    public Project(Guid id, string name)
    {
        Id = id;
        Name = name;
        // The default profile is created with the project's own id, so it belongs to this project
        // from the start.
        Authentication = NoneAuthenticationProfile.CreateNew(id);
        RequestHeaders = new List<ProjectRequestHeader>();
        Jobs = new List<Job>();
        Schedules = new List<Schedule>();
    }

    public static Project CreateNew(string name)
    {
        return new(Guid.NewGuid(), name);
    }

    /// <summary>
    /// Copies the whole tree while keeping every Id. This suits snapshots or compares, not
    /// inserting a second project.
    /// </summary>
    public Project DeepClone()
    {
        var clone = (Project)MemberwiseClone();
        clone.Authentication = Authentication?.DeepClone();
        clone.Jobs = Jobs?.Select(i => i.DeepClone()).ToList();
        clone.Schedules = Schedules?.Select(i => i.DeepClone()).ToList();
        clone.RequestHeaders = RequestHeaders?.Select(i => i.DeepClone()).ToList();
        return clone;
    }

    public Project CloneAsNew()
    {
        // DeepClone runs first to copy the scalar fields. Every child is then cloned again from
        // the source under the new Id.
        var clone = DeepClone();
        clone.Id = Guid.NewGuid();
        // Child copies must use clone.Id, which is why the new Id is set before this line.
        clone.Authentication = Authentication?.CloneAsNew(clone.Id);
        clone.Jobs = Jobs?.Select(i => i.CloneAsNew(clone.Id)).ToList();
        clone.Schedules = Schedules?.Select(i => i.CloneAsNew(clone.Id)).ToList();
        clone.RequestHeaders = RequestHeaders?.Select(i => i.CloneAsNew(clone.Id)).ToList();
        return clone;
    }
}
