/*
 * Fetches a job's continuation point, and saves one whether it is new or existing.
 */
using System;
using System.Threading.Tasks;
using PriraTor.RestSync.Domain.Entities;

namespace PriraTor.RestSync.Domain.Repositories;

public interface IContinuationPointRepository
{
    Task<ContinuationPoint> GetByJobIdAsync(Guid job_id);

    Task AddOrUpdateAsync(ContinuationPoint entity);
}
