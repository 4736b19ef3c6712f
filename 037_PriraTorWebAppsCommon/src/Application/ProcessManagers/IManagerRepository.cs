using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;
/// <summary>
/// A storage for managers
/// </summary>
/// <typeparam name="TManager">The type of the manager</typeparam>
/// <typeparam name="TOriginatorType">The originator type</typeparam>
public interface IManagerRepository<TManager, TOriginatorType> where TManager : IManager<TOriginatorType>
{
    /// <summary>
    /// Looks up a manager by its id.
    /// </summary>
    Task<TManager> Find(Guid id);

    Task Save(TManager manager, CancellationToken cancellationToken = default(CancellationToken));

    Task Create(TManager manager);

    /// <summary>
    /// Returns managers whose Completed flag is false.
    /// </summary>
    Task<IEnumerable<TManager>> FindIncomplete();
}
