/*
 * Asynchronous listing, lookup by Id or name, and add, update and delete for connection profiles,
 * all over the abstract ConnectionProfile type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.RestSync.Domain.Entities;

namespace PriraTor.RestSync.Domain.Repositories;

public interface IConnectionProfileRepository
{
	Task<IReadOnlyList<ConnectionProfile>> GetAllAsync();

	Task<ConnectionProfile> GetByIdAsync(Guid id);

	Task<ConnectionProfile> GetByNameAsync(string name);

	Task<ConnectionProfile> AddAsync(ConnectionProfile item);

	Task UpdateAsync(ConnectionProfile item);

	Task DeleteAsync(ConnectionProfile item);
}
