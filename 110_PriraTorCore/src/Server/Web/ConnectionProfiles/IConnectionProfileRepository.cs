// Interface the code implements and calls; written from its implementors (ConnectionProfileRepository.cs).
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Server.Web.ConnectionProfiles;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

/// <summary>
/// All members are async and take a cancellation token. Lookup is by uid, and ListAllAsync returns
/// a read-only list.
/// </summary>
public interface IConnectionProfileRepository
{
    Task DeleteAsync(ConnectionProfileConfiguration item, CancellationToken cancellation_token);
    Task<ConnectionProfileConfiguration> GetByUidAsync(string uid, CancellationToken cancellation_token);
    Task<IReadOnlyList<ConnectionProfileConfiguration>> ListAllAsync(CancellationToken cancellation_token);
    Task UpdateAsync(ConnectionProfileConfiguration item, CancellationToken cancellation_token);
}
