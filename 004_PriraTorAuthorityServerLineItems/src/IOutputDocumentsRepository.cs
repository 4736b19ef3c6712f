using PriraTor.AuthorityServer.LineItems.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.LineItems
{
    public interface IOutputDocumentsRepository
    {
        /// <summary>
        /// Add, Delete and Update only stage changes; nothing is stored until SaveChangesAsync
        /// runs.
        /// </summary>
        public Task AddAsync(OutputDocument item);
        public void Delete(OutputDocument item);
        public Task<OutputDocument> FindByIdAsync(Guid id);
        public Task<IEnumerable<OutputDocument>> ListAsync();
        public void Update(OutputDocument item);
        public Task SaveChangesAsync();
    }
}
