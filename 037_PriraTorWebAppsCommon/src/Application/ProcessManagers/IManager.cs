using MediatR;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;

/// <summary>
/// Commands holds the requests the manager wants sent.
/// </summary>
public interface IManager
{
    Guid Id { get; }
        
    bool Completed { get; }

    IEnumerable<IRequest> Commands { get; }
}

/// <summary>
/// A manager whose state is saved and restored through a momento of TMomento.
/// </summary>
public interface IManager<TMomento> : IManager, IOriginator<TMomento>
{
}
