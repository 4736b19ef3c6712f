/*
 * Pairs a condition on a manager with the factories that produce its commands.
 */
using MediatR;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;

public class ManagerSuggestion<TManager> where TManager : class, IManager
{
    private readonly Func<TManager, bool> _condition;
    private readonly IEnumerable<Func<TManager, IEnumerable<IRequest>>> _commands;


    public ManagerSuggestion(Func<TManager, bool> condition, IEnumerable<Func<TManager, IEnumerable<IRequest>>> commands)
    {
        _condition = condition;
        _commands = commands;
    }

    public bool Test(TManager manager)
    {
        return _condition(manager);

    }

    public IEnumerable<IRequest> Commands(TManager manager)
    {
        // Each factory returns a sequence, and the results are flattened in factory order; nothing
        // runs until the caller enumerates, and each enumeration calls the factories again.
        return _commands.Select(c => c(manager)).SelectMany(c => c);
    }
}
