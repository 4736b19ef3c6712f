/*
 * Fetches one workgroup by id, or searches workgroups with a metadata query string capped at
 * max_results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal interface IWorkgroupRepository
{
    Task<Workgroup> GetById (string id);
    Task<IReadOnlyList<Workgroup>> Search (string metadata_query, int max_results);
}
