/*
 * Chooses the commands for a manager from an ordered list of suggestions, each guarded by a
 * condition.
 */
using MediatR;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;


public class ManagerSuggester<TManager> where TManager : class, IManager
{
    private readonly IEnumerable<ManagerSuggestion<TManager>> _suggestions;

    public ManagerSuggester(IEnumerable<ManagerSuggestion<TManager>> suggestions)
    {
        _suggestions = suggestions;
    }

    public IEnumerable<IRequest> Suggestions(TManager manager)
    {
        // Only the first suggestion whose Test passes is used, so registration order decides when
        // several match; with no match the result is an empty sequence, not null.
        var suggestion = _suggestions.FirstOrDefault(s => s.Test(manager));

        if (suggestion != null)
            return suggestion.Commands(manager);

        return Enumerable.Empty<IRequest>();
    }

}
