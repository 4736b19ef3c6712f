using System;

namespace PriraTor.RestSync.Domain.Entities;

/// <summary>
/// Incremental refresh state for one job. Only one of Delta or Timestamp is relevant, depending on
/// the job's RefreshStrategy.
/// </summary>
public class ContinuationPoint : Entity
{
    public Guid JobId { get; set; }

    /// <summary>
    /// The value of the delta property returned from the source system.
    /// </summary>
    public string Delta { get; set; }

    /// <summary>
    /// Timestamp of last job sync.
    /// </summary>
    public DateTimeOffset? Timestamp { get; set; }

    #pragma warning disable CS8618
    private ContinuationPoint() { }
    #pragma warning restore CS8618

    public ContinuationPoint(Guid id, Guid job_id)
    {
        Id = id;
        JobId = job_id;
    }

    /// <summary>
    /// Assigns a new Id. Callers keep one point per job through AddOrUpdateAsync.
    /// </summary>
    public static ContinuationPoint CreateNew(Guid job_id)
    {
        return new(Guid.NewGuid(), job_id);
    }
}
