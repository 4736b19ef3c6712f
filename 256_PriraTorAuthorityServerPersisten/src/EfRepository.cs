using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.Sqlite;

/// <summary>
/// Base repository over one DbContext set; subclasses supply lookup by ID because the key property
/// differs per model.
/// </summary>
public abstract class EfRepository<TModel> 
    where TModel : class
{
    /// <summary>
    /// Find model based on ID
    /// </summary>
    public abstract Task<TModel> FindByIdAsync(System.Guid id);

    /// <summary>
    /// Db Connection to use for this repository
    /// </summary>
    protected DbContext DbContext { get; }

    public EfRepository(DbContext db_context)
    {
        DbContext = db_context;
    }

    /// <summary>
    /// Add model
    /// </summary>
    public virtual async Task AddAsync(TModel entity)
    {
        // Only starts tracking the entity as Added; nothing reaches the database until
        // SaveChangesAsync runs.
        await DbContext.Set<TModel>().AddAsync(entity);
    }

    /// <summary>
    /// Delete model
    /// </summary>
    public virtual void Delete(TModel item)
    {
        DbContext.Set<TModel>().Remove(item);
    }

    /// <summary>
    /// Update model
    /// </summary>
    public virtual void Update(TModel item)
    {
        DbContext.Set<TModel>().Update(item);
    }

    /// <summary>
    /// Get List of all models
    /// </summary>
    public virtual async Task<IEnumerable<TModel>> ListAsync()
    {
        // Loads the whole table into memory; there is no paging or filtering here.
        return await DbContext.Set<TModel>().ToListAsync();
    }

    /// <summary>
    /// Save data changed to database
    /// </summary>
    public virtual Task SaveChangesAsync()
    {
        // Saves every pending change on the shared context, not only this repository's model.
        return DbContext.SaveChangesAsync();
    }
}
