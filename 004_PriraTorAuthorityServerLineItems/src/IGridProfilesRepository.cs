using PriraTor.AuthorityServer.LineItems.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.LineItems
{
    public interface IGridProfilesRepository
    {
        /// <summary>
        /// Add, Delete and Update only stage changes; nothing is stored until SaveChangesAsync
        /// runs.
        /// </summary>
        public Task AddAsync(GridProfile item);
        public void Delete(GridProfile item);
        public Task<GridProfile> FindByIdAsync(Guid id);
        public Task<IEnumerable<GridProfile>> ListAsync();
        public void Update(GridProfile item);
        public Task SaveChangesAsync();
    }
}
