using PriraTor.AuthorityServer.LineItems.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.LineItems
{
    public interface IInputDocumentsRepository
    {
        /// <summary>
        /// Add, Delete and Update only stage changes; nothing is stored until SaveChangesAsync
        /// runs.
        /// </summary>
        public Task AddAsync(InputDocument item);
        public void Delete(InputDocument item);
        public Task<InputDocument> FindByIdAsync(Guid id);
        public Task<IEnumerable<InputDocument>> ListAsync();
        public void Update(InputDocument item);
        public Task SaveChangesAsync();
    }
}
