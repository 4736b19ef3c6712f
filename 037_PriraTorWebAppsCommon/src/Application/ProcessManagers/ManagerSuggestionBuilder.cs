/*
 * Collects command factories behind one condition and packs them into a ManagerSuggestion.
 */
using MediatR;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;

public class ManagerSuggestionBuilder<TManager> where TManager : class, IManager
{
    private readonly Func<TManager, bool> _condition;
    private readonly List<Func<TManager, IRequest>> _commands = new List<Func<TManager, IRequest>>();

    public ManagerSuggestionBuilder(Func<TManager, bool> condition)
    {
        _condition = condition;
    }

    public ManagerSuggestionBuilder<TManager> Command(Func<TManager, IRequest> commandFactory)
    {
        _commands.Add(commandFactory);
        return this;
    }

    public ManagerSuggestion<TManager> Build()
    {
        // All factories go into one function that maps them over the manager, so two Command calls
        // give two requests in call order; the list is captured rather than copied, so factories
        // added after Build are still used.
        return new ManagerSuggestion<TManager>(_condition, new Func<TManager, IEnumerable<IRequest>>[]{manager => _commands.Select(f=>f(manager))});
    }
}
