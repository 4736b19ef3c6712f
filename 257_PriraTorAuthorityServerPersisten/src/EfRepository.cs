/*
 * Supplies the shared add, delete, update, list and save operations for one entity type;
 * subclasses only define the lookup by id.
 */
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public abstract class EfRepository<TModel> where TModel : class
    {
        protected DbContext DbContext { get; }

        public EfRepository(DbContext db_context)
        {
            DbContext = db_context;
        }

        /// <summary>
        /// Add, Delete and Update only stage changes in the context's tracker; nothing reaches the
        /// database until SaveChangesAsync runs.
        /// </summary>
        public virtual async Task AddAsync(TModel entity)
        {
            await DbContext.Set<TModel>().AddAsync(entity);
        }

        public virtual void Delete(TModel item)
        {
            DbContext.Set<TModel>().Remove(item);
        }

        public abstract Task<TModel> FindByIdAsync(Guid id);

        public virtual void Update(TModel item)
        {
            DbContext.Set<TModel>().Update(item);
        }

        public virtual async Task<IEnumerable<TModel>> ListAsync() => await DbContext.Set<TModel>().ToListAsync();

        /// <summary>
        /// Saves every pending change in the context, including changes staged by other
        /// repositories that share it.
        /// </summary>
        public virtual Task SaveChangesAsync() => DbContext.SaveChangesAsync();
    }
}
