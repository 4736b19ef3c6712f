/*
 * Stores and reads connection profiles through AppDbContext, saving after each add, update or
 * delete. Reads use no tracking, so the profiles they return are detached from the context.
 */
using System.Transactions;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.RestSync.Persistence.SqlServer.Repositories;

public class ConnectionProfileRepository(AppDbContext db_context) : IConnectionProfileRepository
{
    private readonly AppDbContext _dbContext = db_context;

    public async Task<ConnectionProfile> AddAsync(ConnectionProfile item)
    {
        _dbContext.ConnectionProfiles.Add(item);
        await _dbContext.SaveChangesAsync();
        return item;
    }

    public async Task DeleteAsync(ConnectionProfile item)
    {
        _dbContext.ConnectionProfiles.Remove(item);
        await _dbContext.SaveChangesAsync();
    }

    public async Task<IReadOnlyList<ConnectionProfile>> GetAllAsync()
    {
        return await _dbContext.ConnectionProfiles.AsNoTracking().ToListAsync();
    }

    public async Task<ConnectionProfile> GetByIdAsync(Guid id)
    {
        // Returns null when no profile has the id; GetByNameAsync likewise returns the first match
        // or null.
        return await _dbContext.ConnectionProfiles.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id);
    }

    public async Task<ConnectionProfile> GetByNameAsync(string name)
    {
        return await _dbContext.ConnectionProfiles.AsNoTracking().FirstOrDefaultAsync(x => x.Name == name);
    }

    public async Task UpdateAsync(ConnectionProfile item)
    {
        // Marking the whole entry Modified attaches a detached profile, such as one returned by
        // the reads here, and writes all its columns on save.
        _dbContext.Entry(item).State = EntityState.Modified;
        await _dbContext.SaveChangesAsync();
    }

}
