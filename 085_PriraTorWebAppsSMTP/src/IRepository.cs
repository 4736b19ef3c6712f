/*
 * Generic storage contract for one entity type: Create returns a Guid, and lookups go by Guid, by
 * predicate or over all items. Delete is synchronous while Update is awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP
{
    public interface IRepository<TEntity> : IRepository
    {
        Task<Guid> Create(TEntity entity);

        void Delete(TEntity entity);
        Task Update(TEntity entity);

        IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> predicate);

        IEnumerable<TEntity> GetAll();

        Task<TEntity> GetById(Guid id);
    }
}
