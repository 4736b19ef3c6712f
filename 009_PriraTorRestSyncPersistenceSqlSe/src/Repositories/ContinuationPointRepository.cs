/*
 * Keeps one continuation point per job. Reads are untracked lookups by job id, and writes replace
 * any stored rows for that job inside a serializable transaction.
 */
using System.Transactions;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.RestSync.Persistence.SqlServer.Repositories;

public class ContinuationPointRepository(AppDbContext db_context) : IContinuationPointRepository
{
    private readonly AppDbContext _dbContext = db_context;

    public Task<ContinuationPoint> GetByJobIdAsync(Guid job_id)
    {

        return _dbContext.ContinuationPoints.AsNoTracking().FirstOrDefaultAsync(i => i.JobId == job_id);
    }

    public async Task AddOrUpdateAsync(ContinuationPoint entity)
    {
        // Serializable isolation holds the range read below, so a concurrent writer for the same
        // job cannot slip a row in between the delete and the insert. On failure the transaction
        // rolls back and the error is rethrown.
        var transaction = await _dbContext.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);
        try
        {
            (await _dbContext.ContinuationPoints.Where(cp => cp.JobId == entity.JobId).ToListAsync())
                .ForEach(cp => _dbContext.ContinuationPoints.Remove(cp));
            _dbContext.ContinuationPoints.Add(entity);
            await _dbContext.SaveChangesAsync();
            await transaction.CommitAsync();
        }
        catch
        {
            await transaction.RollbackAsync();
            throw;;
        }
        finally
        {
            if (transaction != null)
            {
                await transaction.DisposeAsync();
            }
        }
    }
}
