/*
 * Keeps one OAuth access token per project. GetAsync returns the first stored token for a project
 * or null, and AddOrUpdateAsync replaces whatever tokens the project had.
 */
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.RestSync.Persistence.SqlServer.Repositories;

public class OAuthAccessTokenRepository : IOAuthAccessTokenRepository
{
    private readonly AppDbContext _dbContext;

    public OAuthAccessTokenRepository(AppDbContext db_context)
    {
        _dbContext = db_context;
    }

    public async Task AddOrUpdateAsync(OAuthAccessToken access_token)
    {
        var transaction = await _dbContext.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable);
        try
        {
            (await _dbContext.OAuthAccessTokens.Where(t => t.ProjectId == access_token.ProjectId).ToListAsync())
                .ForEach(t => _dbContext.OAuthAccessTokens.Remove(t));
            _dbContext.OAuthAccessTokens.Add(access_token);
            await _dbContext.SaveChangesAsync();
            await transaction.CommitAsync();
        }
        catch
        {
            await transaction.RollbackAsync();
            throw; ;
        }
        finally
        {
            if (transaction != null)
            {
                await transaction.DisposeAsync();
            }
        }

    }

    public Task<OAuthAccessToken> GetAsync(Guid project_id)
    {
        return _dbContext.OAuthAccessTokens.AsNoTracking().FirstOrDefaultAsync(t => t.ProjectId == project_id);
    }
}
